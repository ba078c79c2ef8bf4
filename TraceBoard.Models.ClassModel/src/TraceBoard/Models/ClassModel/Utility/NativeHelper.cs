/*
 * Defines byte-sized virtual-key codes for keyboard input and the Z-order placement values used
 * when positioning windows.
 */
using TraceBoard.Models.ClassModel.Utility;

namespace TraceBoard.Models.ClassModel.Utility
{
    #region Enums

    public enum VirtualKeys : byte
    {
        TAB = 0x09,
        MENU = 0x12,      // ALT
        CTRL = 0x11,
        PAGE_UP = 0x21,
        PAGE_DOWN = 0x22,
        F4 = 0x73,
        /// <summary>
        /// ALT shares 0x12 with MENU, so converting that value back to a name may yield either.
        /// </summary>
        ALT = 0x12,
        UP = 0x26,
        DOWN = 0x28,
        LEFT = 0x25,
        RIGHT = 0x27
    }

    ///<summary>
    /// 窗口在Z座标上放置顺序枚举值
    ///</summary>
    public enum WindowInsertAfter
    {
        /// <summary>
        /// 窗口放置在所有顶层窗口之上
        /// </summary>
        HWND_TOP = 0,
        /// <summary>
        /// 窗口放置在所有顶层窗口之后
        /// </summary>
        HWND_BOTTOM = 1,
        /// <summary>
        /// 置顶
        /// </summary>
        HWND_TOPMOST = -1,
        /// <summary>
        /// 非置顶
        /// </summary>
        HWND_NOTOPMOST = -2
    } 

    #endregion
}
