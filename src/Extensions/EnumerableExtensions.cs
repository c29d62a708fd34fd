/*
 * Adds Reject, the inverse of Where: it lazily keeps the items for which the predicate is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telverio.helper.Extensions
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Reject<T>(this IEnumerable<T> source, Func<T, bool> predicate)
            => source.Where(item => !predicate(item));
    }
}
