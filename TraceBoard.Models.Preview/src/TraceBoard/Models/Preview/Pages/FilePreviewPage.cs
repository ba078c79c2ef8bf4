/*
 * Opens a file in an external program and treats that program's main window as the preview page.
 * Files ending in .tbk, .jpg or .png go to the program registered for .tbp, along with the target
 * screen's top-left coordinates. Any other file goes to the program registered for its own
 * extension. The window handle is polled and stored as PageHandle. For .tbk files, custom window
 * messages set the mode, jump to a page and ask the program to exit; other programs are killed
 * instead. Process exit, Close, ManualClose and a screen index of -1 all end in a base close and
 * clear _path. The -1 case also clears the shared screen entry and syncs the pads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TraceBoard.Controllers;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Controls;
using WelneZo.ExtensionAssociations;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 文件预览页面。
    /// </summary>
    public class FilePreviewPage : PreviewPageBase
    {
        /// <summary>
        /// Only this type gets the mode message, page jumps, the exit message and the tip window.
        /// </summary>
        private const string const_tbkfile = ".tbk";

        /// <summary>
        /// 初始化 FilePreviewPage 实例。
        /// </summary>
        /// <param name="activity">预览活动的实例。</param>
        public FilePreviewPage(IPreviewActivity activity)
            : base(activity)
        {
            _stopwatcher.Start();
            this.ScreenIndexChanged += FilePreviewPage_ScreenIndexChanged;
            this.isAutoClose = false;
            // Read once, at construction. An empty path is only logged, so later Process.Start
            // calls fail and are caught in OpenAs.
            var info = ExtensionRegManage.GetExtensionInfo(".tbp");
            welneZoExePath = info.OpenProgram;
            if (string.IsNullOrEmpty(welneZoExePath))
            {
                TRACEBoard.Logger.Logger.Instance.Error("WelneZo路径查找错误！");
            }
        }

        /// <summary>
        /// 学生学号
        /// </summary>
        public string StuID { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StuName { get; set; }

        /// <summary>
        /// 获取文件预览标识。
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.File; }
        }

        private System.Diagnostics.Process _process;
        private string fileType = string.Empty;
        private string fileName = string.Empty;
        /// <summary>
        /// Set to false by OpenAs and ManualClose and to true by Close. _process_Exited reads it to
        /// decide whether the exit frees the screen.
        /// </summary>
        private bool isAutoClose;
        /// <summary>
        /// 急救箱页签id
        /// </summary>
        private string _packid { get; set; }
        private Stopwatch _stopwatcher = new Stopwatch();
        /// <summary>
        /// 以指定的方式打开预览页面。
        /// </summary>
        /// <param name="exclusive">无。</param>
        /// <param name="args">文件路径。</param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            this.isAutoClose = false; //模拟点击关闭

            // Layout: [0] path. With four or more arguments, [1] student id, [2] name and [3] pack
            // id. With exactly two, [1] is the object id.
            var path = (string)args[0];
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new PreviewException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "The file path"));
            }
            //云盘
            if (args.Length>=4)
            {
                this.StuID = args[1].ToString();
                this.StuName = args[2].ToString();
                if (args[3]!=null)
                {
                    this._packid = args[3].ToString();
                }
            }
            // Reopening the current path returns at once, so the running program is not restarted.
            if (this._path == path)
            {
                return;
            }
            Activity.Host.Invoke(new MethodInvoker(() =>
            {
                if (tipWindow != null)
                {
                    tipWindow.Close();
                }
            }), null);
            tipWindow = new TipWindow();
            // sync is static, so opens and closes are serialised across every FilePreviewPage
            // instance.
            lock (sync)
            {
                this._path = path;
                fileType = Path.GetExtension(path).ToLower();
                fileName = Path.GetFileName(path);
                TRACEBoard.Logger.Logger.Instance.Debug("FilePreviewPage::BeginOpen, fileType={0},fileName={1}", fileType, fileName);
                if (this._process!=null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(this.ObjectId))
                        {
                            this.FirePageObjectRemoved(new ObjectEventArgs { ScreenIndex = -1, ObjectId = this.ObjectId });
                        }
                        // triggerEvent false detaches the Exited handler first, so the old
                        // program's exit does not close this page or clear the new path.
                        KillProcess(false);
                    }
                    catch (Exception)
                    { }
                }
                try
                {
                    if (const_tbkfile == fileType || fileType == ".jpg" || fileType == ".png")
                    {
                        // Arguments are the quoted path plus the X and Y of the target screen's
                        // top-left corner.
                        this._process = Process.Start(welneZoExePath, string.Format("\"{0}\" \"{1}\" \"{2}\"", path, ClassroomFacade.Instance.Preview.GetScreen(this.ScreenIndex).Bounds.Location.X, ClassroomFacade.Instance.Preview.GetScreen(this.ScreenIndex).Bounds.Location.Y));
                        TRACEBoard.Logger.Logger.Instance.Error("调试调试:" + welneZoExePath + "," + string.Format("\"{0}\" \"{1}\" \"{2}\"", path, ClassroomFacade.Instance.Preview.GetScreen(this.ScreenIndex).Bounds.Location.X, ClassroomFacade.Instance.Preview.GetScreen(this.ScreenIndex).Bounds.Location.Y));
                    }
                    else
                    {
                        this._process = Process.Start(ExtensionRegManage.GetExtensionInfo(fileType).OpenProgram, "\"" + path + "\"");
                    }
                    // Exited is only raised when EnableRaisingEvents is true.
                    this._process.EnableRaisingEvents = true;
                    this._process.Exited += new EventHandler(_process_Exited);

                    // Can block for about 10 seconds (20 × 500 ms) while holding sync.
                    WaitForWindow();
                }
                catch (Exception ex)
                {
                    // Clearing the path lets the same file be retried. The steps below still run
                    // with whatever PageHandle holds.
                    this._path = string.Empty;
                    TRACEBoard.Logger.Logger.Instance.Error("FilePreviewPage:StartProcess,error={0}", ex);
                }
                if (args.Length == 2)
                {
                    this.ObjectId = args[1] as string;
                }
                TRACEBoard.Logger.Logger.Instance.Debug("FilePreviewPage::WaitForWindow-finished, PageHandle={0}", PageHandle);
                // A .tbk file only receives the mode message; base.OpenAs is called only for other
                // file types.
                if (FilePreviewPage.const_tbkfile == fileType)
                {
                    Win32API.PostMessage(PageHandle, (uint)MessageType.WM_SETWBMODE, 0, 0);
                }
                else
                {
                    Win32API.SetActiveWindow(PageHandle);
                    base.OpenAs(exclusive, args);
                }

            }
            // The tip window is shown on the host thread after sync is released, with the student
            // name and screen index.
            if (const_tbkfile == fileType)
            {
                Activity.Host.BeginInvoke(new MethodInvoker(() =>
                {
                    this.tipWindow.StuName = this.StuName;
                    this.tipWindow.ScreenIndex = this.ScreenIndex;
                    this.tipWindow.Show();
                }), null);
            }
        }

        private void _process_Exited(object sender, EventArgs e)
        {
            
            // Exited arrives on a worker thread, so the tip window is closed through Invoke.
            Activity.Host.Invoke(new MethodInvoker(() =>
            {
                if (tipWindow != null)
                {
                    tipWindow.Close();
                }
            }), null);
            // An exit not caused by Close resets ScreenIndex to -1, so the page no longer holds a
            // screen.
            if (!this.isAutoClose)
            {
                ScreenIndex = -1;
            }
            base.Close(false);
            _path = string.Empty;
        }

        /// <summary>
        /// 指定页面跳转。
        /// </summary>
        /// <param name="rpage">页面跳转索引值。</param>
        /// <param name="data">无</param>
        public override void Next(int rpage, object data)
        {
            lock (this)
            {
                // Only .tbk files support page jumps. rpage is 1-based: for example 3 is sent as
                // 2, and 0 is clamped to 0.
                if (fileType == const_tbkfile)
                {
                    rpage = rpage - 1;
                    if (rpage < 0)
                    {
                        rpage = 0;
                    }
                    Win32API.SetActiveWindow(this.PageHandle);
                    Win32API.PostMessage(PageHandle, (uint)TraceBoard.Models.Preview.Native.MessageType.WM_NEXT, (uint)rpage, 0);
                }
            }
        }

       

        /// <summary>
        /// 手动关闭页面。
        /// </summary>
        public override void ManualClose()
        {
            try
            {
                this.isAutoClose = false;
                lock (sync)
                {
                    try
                    {
                        // The process is stopped only when a window handle is known. ScreenIndex
                        // is reset first, then there is a 200 ms pause before the base close.
                        if (PageHandle != IntPtr.Zero)
                        {
                            ScreenIndex = -1;
                            KillProcess();
                            Thread.Sleep(200);
                        }
                    }
                    finally
                    {
                        // finally runs the base close and clears the path even if stopping the
                        // process throws; the outer catch swallows any error.
                        base.Close(true);
                        _path = string.Empty;
                    }
                }
            }
            catch
            { }

        }
        /// <summary>
        /// 关闭预览页面。
        /// </summary>
        /// <param name="hideOnly">使用隐藏模式关闭窗口。</param>
        public override void Close(bool hideOnly)
        {
            try
            {

                this.isAutoClose = true; //模拟老师点击关闭
                lock (sync)
                {

                    try
                    {
                        if (PageHandle != IntPtr.Zero)
                        {
                            KillProcess();
                            Thread.Sleep(200);
                        }
                    }
                    finally
                    {
                        base.Close(hideOnly);
                        _path = string.Empty;
                    }
                }
            }
            catch
            { }

        }

        /// <summary>
        /// With triggerEvent false, Exited is detached so the exit is not treated as a page close.
        /// A .tbk program is asked to exit with WM_EXIT rather than killed. Either way, the process
        /// and handle are cleared.
        /// </summary>
        private void KillProcess(bool triggerEvent = true)
        {
            if (!triggerEvent)
            {
                _process.Exited -= new EventHandler(_process_Exited);
            }
            if (const_tbkfile == fileType)
            {
                Win32API.PostMessage(PageHandle, (uint)MessageType.WM_EXIT, 0, 0);
            }
            else if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process = null;
            PageHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Polls up to 20 times, 500 ms apart. If no window appears, PageHandle stays zero, and
        /// later close and move steps skip the window.
        /// </summary>
        private void WaitForWindow()
        {
            int i = 20;
            while (i > 0 && _process.MainWindowHandle == IntPtr.Zero)
            {
                Thread.Sleep(500);
                i--;
            }
            PageHandle = _process.MainWindowHandle;
        }

        private static object sync = new object();
        /// <summary>
        /// Empty means no file is open, which lets the same path be opened again after a close.
        /// </summary>
        private String _path = string.Empty; //当前页面对应路径
        string welneZoExePath = string.Empty;
        private TraceBoard.Models.Preview.Pages.Controls.TipWindow tipWindow;
        /// <summary>
        /// 当页面切换的时候需要移动页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilePreviewPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            if (PageHandle == IntPtr.Zero)
            {
                return;
            }
            //把窗口移到目地屏幕  
            if (e.NewScreenIndex >= 0)
            {
                Screen screen = ClassroomFacade.Instance.Preview.GetScreen(e.NewScreenIndex);
                Win32API.MoveWindow(PageHandle, screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height, true);
                Win32API.SetActiveWindow(PageHandle);
            }
            // -1 clears the old screen's entry if one exists, syncs it and the pads, then closes
            // the page through ManualClose.
            if (e.NewScreenIndex == -1)
            {
                var pscreens = ClassroomFacade.Instance.Preview.GlobalScreensInfo;
                LocalAllScreenInfo allscreeninfo = pscreens.Where(s => s.rscreenindex == e.OldScreenIndex).FirstOrDefault();
                if (allscreeninfo != null)
                {
                    allscreeninfo.Page = null;
                    allscreeninfo.rstudentid = string.Empty;
                    allscreeninfo.rstudentname = string.Empty;
                }
                this.SyncInfo(e.OldScreenIndex);
                this.SendToPadScreenInfo();
                ManualClose();
            }
        }
        private void SendToPadScreenInfo()
        {
            // Sends every screen entry's index, student id and name with the primary screen index,
            // preview type and pack id.
            List<ScreenInfoResponse> list = new List<ScreenInfoResponse>();
            for (int i = 0; i < ClassroomFacade.Instance.Preview.GlobalScreensInfo.Count; i++)
            {
                LocalAllScreenInfo model = ClassroomFacade.Instance.Preview.GlobalScreensInfo[i];
                ScreenInfoResponse item = new ScreenInfoResponse();
                item.pscreenindex = model.rscreenindex;
                item.pstudentid = model.rstudentid;
                item.pstudentname = model.rstudentname;
                list.Add(item);
            }
            ClassroomFacade.Instance.Lession.SendToPadScreenPreviewInfoSync(ClassroomFacade.Instance.Preview.PrimaryScreenIndex, 2, (int)this.LessionPreType, this._packid, list.ToArray());
        }
    }
}
