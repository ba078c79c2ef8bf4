/*
 * Groups a window handle, point and tool record for tooltip hit testing.
 */
using System;

namespace RalreRio.Win32.Struct
{
    /// <summary>
    /// Default sequential layout means field order must match the native structure.
    /// </summary>
    internal struct TT_HITTESTINFO
    {
        internal IntPtr hwnd;

        internal POINT pt;

        internal TOOLINFO ti;
    }
}
