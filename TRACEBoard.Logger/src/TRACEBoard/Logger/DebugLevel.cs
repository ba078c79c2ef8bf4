/*
 * Logging severity levels, each a distinct bit so they can be combined.
 */
namespace TRACEBoard.Logger
{
    using System;

    [Flags]
    public enum DebugLevel
    {
        Debug = 1,
        Error =8,
        Info =2,
        Warn =4
    }
}
