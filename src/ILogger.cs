/*
 * Logging contract with info and fatal levels, plus fatal with an exception.
 */
using System;

namespace telverio.helper
{
    public interface ILogger
    {
        void Info(string message);
        void Fatal(string message);
        void FatalException(string message, Exception exception);
    }
}
