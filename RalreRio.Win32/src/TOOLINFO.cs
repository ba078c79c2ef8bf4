using System;

namespace RalreRio.Win32.Struct
{
    /// <summary>Win32 TOOLINFO: one tool of a tooltip control.</summary>
    internal struct TOOLINFO
    {
        internal int cbSize;

        internal int uFlags;

        internal IntPtr hwnd;

        internal IntPtr uId;

        internal RECT rect;

        internal IntPtr hinst;

        internal IntPtr lpszText;

        internal IntPtr lParam;
    }

    /// <summary>Win32 RECT: the tool's bounding rectangle.</summary>
    internal struct RECT
    {
        internal int left;

        internal int top;

        internal int right;

        internal int bottom;
    }
}
