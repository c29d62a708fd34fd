/*
 * Bit-flag modifier values that combine with bitwise OR, where None means no bits are set.
 */
using System;

namespace telverio.helper {
    [Flags]
    public enum MouseModifiers {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        RightClick = 16,
    }
}
