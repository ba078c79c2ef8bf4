/*
 * Lists the visible, titled top-level desktop windows with their handle, title, minimized and
 * maximized state, and screen rectangle. Refresh clears the list and runs the window enumeration,
 * which calls NetEnumWindows once per top-level window. NetEnumWindows adds a WindowsInfo for each
 * window that qualifies. WindowsList hands out a copy of what the last Refresh found, so it is
 * empty until Refresh is first called.
 */
using System;
using System.Collections.Generic;
using FenmeNo.Logger;
using PowerPointControlLib.Comms;

namespace PowerPointControlLib
{
    /// <summary>
    /// 用于描述获取的窗口具体信息
    /// </summary>
    public class WindowsInfo
    {
        #region Fields
        /// <summary>
        /// 窗口句柄
        /// </summary>
        private IntPtr m_Handle = IntPtr.Zero;
        /// <summary>
        /// 窗口标题
        /// </summary>
        private String m_Title = "";
        /// <summary>
        /// 窗口是否最小化
        /// </summary>
        private bool m_IsMinimzed = false;
        /// <summary>
        /// 窗口是否最大化
        /// </summary>
        private bool m_IsMaximized = false;
        #endregion Fields

        #region Properties
        /// <summary>
        /// 获取或设置当前窗口句柄
        /// </summary>
        public IntPtr Handle
        {
            get { return m_Handle; }
            set { m_Handle = value; }
        }

        /// <summary>
        /// 获取或设置当前窗口标题
        /// </summary>
        public String Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        /// <summary>
        /// 获取或设置当前窗口是否最小化
        /// </summary>
        public bool IsMinimzed
        {
            get { return m_IsMinimzed; }
            set { m_IsMinimzed = value; }
        }

        /// <summary>
        /// 获取或设置当前窗口是否最大化
        /// </summary>
        public bool IsMaximized
        {
            get { return m_IsMaximized; }
            set { m_IsMaximized = value; }
        }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// 创建一个窗口信息描述对象
        /// </summary>
        public WindowsInfo()
        {
            // These are the same defaults as the field initializers; size and position stay 0.
            m_Handle = IntPtr.Zero;
            m_Title = "";
            m_IsMinimzed = false;
            m_IsMaximized = false;
        }
        #endregion Constructor

        /// <summary>
        /// Width, Height, Lx and Ly are filled only by SetRECT, in screen pixels taken from the
        /// window rectangle.
        /// </summary>
        public int Width { get; set; }  //宽度
        public int Height { get; set; } //高度
        public int Lx { get; set; }      //位置，左坐标
        public int Ly { get; set; }      //位置，y坐标

        /// <summary>
        /// 创建一个窗口信息描述对象
        /// <param name="p_Handle">窗口句柄</param>
        /// <param name="p_Title">窗口标题</param>
        /// <param name="p_IsMinimized">是否最小化</param>
        /// <param name="p_IsMaximized">是否最大化</param>
        /// </summary>
        public WindowsInfo(IntPtr p_Handle, String p_Title, bool p_IsMinimized, bool p_IsMaximized, RECT rect)
        {
            m_Handle = p_Handle;
            m_Title = p_Title;
            m_IsMinimzed = p_IsMinimized;
            m_IsMaximized = p_IsMaximized;

            //位置信息
            SetRECT(rect);
        }

        public void SetRECT(RECT rect)
        {
            // For example, Left 100, Top 50, Right 900 and Bottom 650 give Width 800, Height 600,
            // Lx 100 and Ly 50.
            Width = rect.Right - rect.Left;   //宽度
            Height = rect.Bottom - rect.Top; //高度
            Lx = rect.Left;      //位置，左坐标
            Ly = rect.Top;      //位置，y坐标
        }
    }

    /// <summary>
    /// 所有Windows API的上层进行调用封装，间接与外部调用进行交互
    /// </summary>
    public class WindowsManager
    {
        #region Methods
        /// <summary>
        /// 枚举当前所有Window窗口所调用的回调
        /// </summary>
        /// <param name="p_Handle">窗口的句柄(Window Handle)</param>
        /// <param name="p_Param">调用EnumWindows方法时传送进来的参数值</param>
        /// <returns>true:继续枚举所有窗口。 false:中断枚举操作</returns>
        public delegate bool EnumWindowsProc(IntPtr p_Handle, Int32 p_Param);

        /// <summary>
        /// Looked up again by each Refresh before the enumeration starts.
        /// </summary>
        private IntPtr _Statusbar = IntPtr.Zero;//任务栏句柄
        /// <summary>
        /// 函数将被 WinAPI 函数 EnumWindows() 所掉用的回调函数实现，用以枚举屏幕上的所有顶级窗口。
        /// </summary>
        /// <param name="p_Handle">窗口的句柄</param>
        /// <param name="p_Param">应用程序定义值，原样提供给回调函数。可使用这个参数与窗口关联。</param>
        private bool NetEnumWindows(IntPtr p_Handle, Int32 p_Param)
        {
            // Returning true keeps the enumeration going, so hidden windows are simply skipped.
            if (!WinAPI.IsWindowVisible(p_Handle))
            {
                return true;
            }
            const int nChars = 256;
            System.Text.StringBuilder Buff = new System.Text.StringBuilder(nChars);
            // Titles longer than 255 characters are cut to fit the 256-character buffer.
            WinAPI.GetWindowText(p_Handle, Buff, nChars);
            // Untitled windows are skipped, so every visible window with a title reaches the list.
            if (string.IsNullOrEmpty(Buff.ToString()))  //当窗口名称为空，不添加
                return true;
            if (Buff.Length != 0 || Buff.Length == 0 || p_Handle != _Statusbar)
            {
                // Minimized state, maximized state and the rectangle are read at this moment and
                // are not updated until the next Refresh.
                _WindowsList.Add(new WindowsInfo(p_Handle, Buff.ToString(), WinAPI.IsIconic(p_Handle), WinAPI.IsZoomed(p_Handle),
                    GetWinLocation(p_Handle)));
            }
            return true;
        }

        /// <summary>
        /// GetWindowRect函数，可接受一窗口句柄和一结构，返回该窗口的位置结构坐标为屏幕坐标
        /// </summary>
        /// <param name="p_Handle"></param>
        /// <returns></returns>
        public RECT GetWinLocation(IntPtr p_Handle)
        {
            IntPtr winHandle2 = p_Handle;
            RECT rc = new RECT();
            // rc starts zeroed and is filled with the window's outer bounds in screen coordinates.
            WinAPI.GetWindowRect(winHandle2, ref rc);

            return rc;
        }

        /// <summary>
        /// 当前可使用Windows管理器获取
        /// </summary>
        public IList<WindowsInfo> WindowsList
        {
            get
            {
                // Only the list is copied; the WindowsInfo objects are shared, so changes made
                // through them show in later reads until the next Refresh.
                IList<WindowsInfo> l_CopyList = new List<WindowsInfo>();

                foreach (WindowsInfo wInfo in _WindowsList)
                {
                    l_CopyList.Add(wInfo);
                }

                return l_CopyList;
            }
        }
        public void Refresh()
        {
            // Clearing first means each Refresh replaces the previous results instead of adding to
            // them.
            _WindowsList.Clear();

            _Statusbar = WinAPI.FindWindow("Shell_TrayWnd", "");   //获取任务栏状态

            EnumWindowsProc l_EnumCallBack = new EnumWindowsProc(NetEnumWindows);

            // The enumeration runs before this call returns, so the list is complete afterwards.
            WinAPI.EnumWindows(l_EnumCallBack, 0);
        }

        
        #endregion Methods

        private IList<WindowsInfo> _WindowsList = new List<WindowsInfo>();
    }
}
