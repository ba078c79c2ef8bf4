/*
 * Defines numbered board action codes and a host-bound contract for driving the board: going full
 * screen, running actions, opening tools, mouse moves and clicks, and capturing the desktop as a
 * Bitmap or a MemoryStream.
 */
using System;
using System.Drawing;
using System.IO;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Activities
{
    /// <summary>
    /// The values are explicit codes and 0x07 is not used, so casting an arbitrary int can give a
    /// value that matches no member.
    /// </summary>
    public enum BoardActions
    {
        Mouse = 0x01,
        Chalk = 0x02,
        Eraser = 0x03,
        Curtain = 0x04,
        Spotlight = 0x05,
        FullScreen = 0x06,
        AltTab = 0x08,
        PageUp = 0x09,
        PageDown = 0x0A,
        ShowToolsForm = 0x0B,
        CloseToolsForm = 0x0C,
        Home = 0x0D
    }

    public interface IBoardActivity : IHost
    {
        /// <summary>
        /// Takes the raw handle of the window to make full screen.
        /// </summary>
        void FullScreen(IntPtr handle);
        /// <summary>
        /// Both this method and OpenTools take a BoardActions value and report the result as bool.
        /// </summary>
        bool DoBoardActions(BoardActions boardActions);
        bool OpenTools(BoardActions boardActions);
        /// <summary>
        /// 执行鼠标操作
        /// </summary>
        /// <param name="rtype">鼠标类型 1：常规鼠标 2：画笔 3：橡皮擦 4：帘子 5：聚光灯 6：板块全屏</param>
        bool DoMouseOperation(int rwidth,int rheight, int rx, int ry, int rtype);

        bool DoMouseClick();

        /// <summary>
        /// 捕获屏幕
        /// </summary>
        /// <returns>截屏信息</returns>
        Bitmap CaptureDesktop(int quality = 100);
        /// <summary>
        /// 捕获屏幕
        /// </summary>
        /// <returns>截屏流</returns>
        MemoryStream Capture(int quality = 100);
    }
}
