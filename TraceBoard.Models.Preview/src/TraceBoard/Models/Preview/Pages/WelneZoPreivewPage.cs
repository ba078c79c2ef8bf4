/*
 * Opens a lesson in the preview either as a native .tbk file or as a slide deck, and _isTbkFile,
 * set from the file extension, routes every later call down one of the two paths. A .tbk file is
 * started as its own process. Its main window handle becomes PageHandle and is saved in the lesson
 * status as an int, so the constructor of a later instance can pick up the same window. A deck
 * first closes the lesson window it is handed, then creates a PowerPoint application with retries,
 * opens the deck in the PowerPoint preview page and leaves paging and closing to the PowerPoint
 * preview pages; the deck's slide changes are sent to the teacher and every student as zero-based
 * page numbers. When a lesson handle is passed in with a .tbk file, thumbnail and preview JPEGs are
 * written beside the file and zipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Activities;
using TRACEBoard.Logger;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using System.Windows.Forms;
using System.Drawing.Imaging;
using WelneZo;
using System.Drawing;
using TraceBoard.Core;
using System.Threading;
using Ionic.Zip;
using System.IO;
using WelneZo.ExtensionAssociations;

namespace TraceBoard.Models.Preview.Pages
{
    public class WelneZoPreivewPage : PreviewPageBase
    {
        #region Constructors (1) 

        public WelneZoPreivewPage(IPreviewActivity activity)
            : base(activity)
        {
            // A stored value of zero means no lesson window was saved, so PageHandle keeps the
            // base class value; a non-zero int is cast back into a window handle.
            int processHandle = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<int>(LessonStatusValues.MainHandle);
            if (processHandle != 0)
            {
                this.PageHandle = (IntPtr)processHandle;
            }
            string path = ClassroomFacade.Instance.Lession.GetLessonPath();
            if (!string.IsNullOrEmpty(path))
            {
                // The extension is lowercased, so ".TBK" also counts. A path with no extension
                // gives an empty extension and false. When the lesson path is empty the field
                // keeps its initial value of true.
                _isTbkFile = Path.GetExtension(path).ToLower() == ".tbk";
            }
        }

        #endregion Constructors 

        #region Fields (6) 

        private Process _appTbk;
        /// <summary>
        /// Static, so one PowerPoint application and one presentation reference are shared by every
        /// instance of this page.
        /// </summary>
        private static PowerPoint.Application _appPpt;
        private static PowerPoint.Presentation _appPptDoc;

        private bool _isTbkFile = true;
        /// <summary>
        /// Per-instance lock object, so it only keeps thumbnail generation within this instance
        /// from overlapping.
        /// </summary>
        private object _sync = new object();
        /// <summary>
        /// Handle of the lesson window that is closed before a deck is opened.
        /// </summary>
        private IntPtr _bookHandle = IntPtr.Zero;

        #endregion Fields 

        #region Properties (2) 

        public override PreviewType PreviewType
        {
            get { return PreviewType.WelneZo; }
        }

        /// <summary>
        ///  是否是电子教案类型打开，否则是PPT、word、excel打开
        /// </summary>
        public bool IsOpenedTbk
        {
            get
            {
                return this._isTbkFile;
            }
        }

        #endregion Properties 

        #region Methods (16) 

        /// <summary>
        /// 打开文档
        /// </summary>
        /// <param name="args">文件路径</param>
        public override void OpenAs(bool exclusive, params Object[] args)
        {
            // args[0] must be a string; any other type makes this cast throw InvalidCastException.
            string filepath = (string)args[0];
            if (String.IsNullOrWhiteSpace(filepath))
            {
                throw new PreviewException(string.Format(Internationality.ResourceCulture.Instance.GetString("common_message_002"), "The file path "));
            }

            _isTbkFile = Path.GetExtension(filepath).ToLower() == ".tbk";
            if (_isTbkFile)
            {
                ClassConfig.Instance.IsPptClass = false;
                this.PageHandle = IntPtr.Zero;

                // With exactly two arguments, args[1] is the handle of an already running lesson
                // window. The unboxing cast needs an IntPtr and throws on any other type.
                if (args.Length == 2)
                {
                    this.PageHandle = (IntPtr)args[1];
                    //生成图片和小图
                    List<Image> ssimg = new List<System.Drawing.Image>();
                    string destinationPath_thumbscale = System.IO.Path.Combine(Path.GetDirectoryName(filepath), "imagescale");
                    if (!Directory.Exists(destinationPath_thumbscale))
                    {
                        Directory.CreateDirectory(destinationPath_thumbscale);//创建教案小图目录图片目录
                    }
                    string destinationPath_thumb = System.IO.Path.Combine(Path.GetDirectoryName(filepath), "img");
                    if (!Directory.Exists(destinationPath_thumb))
                    {
                        Directory.CreateDirectory(destinationPath_thumb);//创建教案图片目录
                    }

                    lock (_sync)
                    {
                        // Only page one's two files are checked. If both exist, generation is
                        // skipped for every page, and the images already on disk for later pages
                        // are kept as they are.
                        string thumfile = Path.Combine(destinationPath_thumbscale, "001.jpg");

                        string picfile = Path.Combine(destinationPath_thumb, "1.jpg");
                        if (!File.Exists(thumfile) || !File.Exists(picfile))
                        {
                            WelneZo.SvgDocument doc = WelneZo.SvgDocument.FromFile(filepath);
                            // A file that fails to load returns from OpenAs before any window is
                            // started or shown.
                            if (doc == null) return;
                            int count = doc.Count;
                            // An empty lesson gets the built-in default page images. The loops
                            // below then do nothing, but the zip is still written.
                            if (count <= 0)
                            {
                                Bitmap tempImg = PreviewResource.defaultpage001;
                                tempImg.Save(Path.Combine(destinationPath_thumbscale, "001.jpg"));
                                Bitmap tempImg1 = PreviewResource.defaultpage1;
                                tempImg1.Save(Path.Combine(destinationPath_thumb, "1.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                            }
                            for (var i = 0; i < count; i++)
                            {
                                Image im = doc[i].ThumbnailImage;
                                ssimg.Add(im);
                            }
                            for (int i = 0; i < ssimg.Count; i++)
                            {
                                // The small image is always 80x60 and its name is padded to three
                                // digits, so page 12 becomes "012.jpg". The large image is 800
                                // wide with the primary screen's aspect ratio: on a 1920x1080
                                // screen the height is 1080 / (1920 / 800) = 450, and page 12
                                // becomes "12.jpg".
                                Bitmap imgs = new Bitmap(ssimg[i], new Size(80, 60));
                                imgs.Save(Path.Combine(destinationPath_thumbscale, (i + 1).ToString().PadLeft(3, '0') + ".jpg"));
                                Bitmap img = new Bitmap(ssimg[i], new Size(800, (int)(Screen.PrimaryScreen.Bounds.Height / ((double)Screen.PrimaryScreen.Bounds.Width / 800))));
                                img.Save(Path.Combine(destinationPath_thumb, (i + 1).ToString() + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
                                // The source thumbnail is disposed only after both scaled copies
                                // have been made from it.
                                ssimg[i].Dispose();
                            }

                            using (ZipFile zip = new ZipFile())
                            {
                                // An empty directory name in the archive puts the images at the
                                // zip root. The archive itself is written into the same img
                                // folder.
                                zip.AddDirectory(destinationPath_thumb, @"");
                                zip.Save(Path.Combine(destinationPath_thumb, "0.zip"));
                            }
                        }

                    }

                }
                // A zero or hidden handle means no usable lesson window, so the file is opened
                // through its shell association. WaitForWindow then gives the process up to ten
                // seconds to produce a main window.
                if (!Win32API.IsWindowVisible(PageHandle))
                {
                    // The program registered for .tbk files opens it, as the shell would.
                    _appTbk = Process.Start(ExtensionRegManage.GetExtensionInfo(".tbk").OpenProgram, "\"" + filepath + "\"");
                    WaitForWindow();
                    this.PageHandle = _appTbk.MainWindowHandle;

                    // The handle is saved as an int so the constructor of a later instance can
                    // recover it; the short pause comes before the board is sent home.
                    ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.MainHandle, (int)this.PageHandle);
                    System.Threading.Thread.Sleep(100);
                    ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.Home);
                }
                int repeat = 5;
                // A single check: if the window is not yet full screen, the code sleeps one second
                // before showing it.
                if (!Win32API.IsFullScreen(this.PageHandle) && repeat > 0)
                {
                    repeat--;
                    System.Threading.Thread.Sleep(1000);
                }

                Win32API.UniteShowWindow(PageHandle);
            }
            else
            {
                // The deck path also needs an IntPtr in args[1]; with only one argument this
                // indexing throws.
                _bookHandle = (IntPtr)args[1];
                if (Win32API.IsWindowVisible(_bookHandle))
                {
                    Win32API.CloseWindow(_bookHandle);
                    Logger.Instance.Error("向电子教案发送关闭命令：PageHandle:{0}", _bookHandle);
                    // The pause gives the lesson window time to close before PowerPoint is
                    // started.
                    System.Threading.Thread.Sleep(300);
                }

                bool bSuccess = false;

                int tryCount = 5;
                // Up to five attempts with a five-second wait after each failure. The finally
                // block decrements the counter on every pass, so the loop always ends; if every
                // attempt fails, _appPpt keeps whatever value it had before.
                while (!bSuccess && tryCount > 0)
                {
                    try
                    {
                        _appPpt = new PowerPoint.Application();
                        _appPpt.SlideSelectionChanged -= powerPointEditorPanel_SlideSelectionChanged;
                        _appPpt.SlideSelectionChanged += powerPointEditorPanel_SlideSelectionChanged;
                        _appPpt.PresentationCloseFinal -= _appPpt_PresentationCloseFinal;
                        _appPpt.PresentationCloseFinal += _appPpt_PresentationCloseFinal;
                        bSuccess = true;
                        Logger.Instance.Debug("Create PPT application = OK");
                    }
                    catch (Exception cEx)
                    {
                        Logger.Instance.Error("Create PPT application = Exception, error={0}", cEx);
                        System.Threading.Thread.Sleep(5000);
                    }
                    finally
                    {
                        tryCount = tryCount - 1;
                    }

                }

                string folderPath = Path.GetDirectoryName(filepath);

                try
                {
                    // The class is marked as a PPT class before the PowerPoint 2013 page is
                    // opened with the deck on screen -1; the deck it shows becomes this page's
                    // presentation. Any failure here is logged and not rethrown, so OpenAs
                    // returns normally.
                    ClassConfig.Instance.IsPptClass = true;
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, -1).Open(filepath, _bookHandle);
                    WaitForActivePresentation(Path.GetFullPath(filepath));
                    _appPptDoc = _appPpt.ActivePresentation;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("WelneZoPreivewPage::OpenAs, error={0}", ex);
                }
            }
            
        }
        /// <summary>
        /// Quits PowerPoint only when it has no presentations open. Creating the application may
        /// itself throw; close then stays true, so every POWERPNT process is killed, with a
        /// one-second pause after each.
        /// </summary>
        public void PntAppTermination()
        {
            bool close = true;
            try
            {
                //检查是否退出PPT环境
                PowerPoint.Application ppApps = new PowerPoint.Application();
                if (ppApps != null)
                {
                    if (ppApps.Presentations.Count == 0)
                    {
                        try
                        {
                            ppApps.Quit();
                        }
                        catch { }
                    }
                    else
                    {
                        close = false;
                    }
                    try
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(ppApps);
                    }
                    catch { }
                    finally
                    {
                        ppApps = null;
                    }
                }
            }
            catch { }

            try
            {
                if (close)
                {

                    Process[] ps = Process.GetProcessesByName("POWERPNT");
                    foreach (Process p in ps)
                    {
                        p.Kill();
                        Thread.Sleep(1000);
                    }
                    Logger.Instance.Info("WelneZoPreivewPage::OpenAs Kill POWERPNT ");
                }
            }
            catch { }
        }

        /// <summary>
        /// Polls the slide show window handle up to 20 times, 500 ms apart, about ten seconds in
        /// all.
        /// </summary>
        private void WaitForPptWindow()
        {
            int repeat = 20;
            while (repeat > 0 && ((IntPtr)_appPptDoc.SlideShowWindow.HWND) == IntPtr.Zero)
            {
                Thread.Sleep(500);
                repeat--;
            }
        }

        /// <summary>
        /// 确定翻页的当前是否满屏显示
        /// </summary>
        /// <returns></returns>
        public bool IsFullScreen()
        {
            // A zero handle returns false on both paths. A .tbk file counts as full screen when
            // its window is maximized; a deck counts when any slide show window is open.
            if (this.PageHandle == IntPtr.Zero) { return false; }
            bool f = false;
            if (_isTbkFile)
            {
                f = Win32API.IsMaximize(PageHandle);
            }
            else if (IsPPTAvaliable())
            {
                f = _appPpt.SlideShowWindows.Count > 0;
            }
            return f;
        }

        /// <summary>
        /// PPT翻页事件
        /// </summary>
        /// <param name="SldRange"></param>
        void powerPointEditorPanel_SlideSelectionChanged(PowerPoint.SlideRange SldRange)
        {
            // PowerPoint slide indexes start at 1 and are shifted to the zero-based numbers the
            // clients use: slide 5 becomes 4, and anything at or below 1 becomes 0. Nothing is
            // sent when no teacher is present.
            int currentPage = SldRange.SlideIndex;
            try
            {
                if (currentPage <= 1)
                {
                    currentPage = 0;
                }
                else
                {
                    currentPage = currentPage - 1;
                }
                if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
                {
                    JApplication.Current.JServer.SendTo(
                ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId,
                (int)ResponseCommandType.WelneZoTurnPage,
                new TraceBoard.Models.Data.JData<int>(currentPage)
                );
                    ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                    {
                        JApplication.Current.JServer.SendTo(
                   s.ConnectionId,
                   (int)ResponseCommandType.WelneZoTurnPage,
                   new TraceBoard.Models.Data.JData<int>(currentPage)
                   );
                    });
                }
            }
            catch (Exception ex)
            {
                // Send failures are only logged, so the PowerPoint event never sees an exception.
                Logger.Instance.Error("PPT翻页错误," + ex.Message);
            }
        }

        void _appPpt_PresentationCloseFinal(Presentation Pres)
        {
            Logger.Instance.Error("####PPT closed####");
        }

        /// <summary>
        /// 启用或禁用教案
        /// </summary>
        /// <param name="enabled">是否启用</param>
        public void EnablePage(bool enabled)
        {
            // Does nothing for decks. A .tbk window is sent 36880 when enabled and 36881 when
            // disabled, both with wParam 4097. Enabling then calls Active, which posts 36880 again
            // with wParam 0.
            if (_isTbkFile)
            {
                int msg = 36881;
                if (enabled) msg = 36880;
                Win32API.PostMessage(this.PageHandle,
                    msg,
                    4097u,
                    0);
                if (enabled) { Active(); }
            }
        }

        public override void Next(int rpage, object data)
        {
            if (_isTbkFile)
            {
                // 教案页码从0开始，PPT从1开始，所以此处先-1
                rpage--; if (rpage < 0) rpage = 0;
                Logger.Instance.Info("PageHandle:{0}", this.PageHandle);
                Win32API.PostMessage(this.PageHandle, 36864, (uint)rpage, 0);
            }
            else
            {

                // An environment status of 50 or more pages through the PowerPoint 2016 preview
                // page; anything lower uses the 2013 page.
                if (ClassConfig.Instance.PPTEnvironmentStatus >= 50)
                {
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTErrorPage, -1).Next(rpage, null);
                }
                else
                {
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, -1).Next(rpage, null);
                }
            }
        }

        /// <summary>
        /// 向预览组件发送消息（兼容性设计）
        /// </summary>
        /// <param name="msg">消息码</param>
        public override void PostMessage(int msg)
        {
            Logger.Instance.Info("PostMessage:{0}", PageHandle);
            // Goes to PageHandle on both paths with zero parameters, so for a deck it reaches
            // whatever handle PageHandle holds.
            Win32API.PostMessage(this.PageHandle, msg, 0, 0);
        }

        public override void Active()
        {
            if (_isTbkFile)
            {
                Win32API.PostMessage(this.PageHandle, 36880, 0, 0);
                Win32API.SetForegroundWindow(this.PageHandle);
                Win32API.SetActiveWindow(this.PageHandle);
            }
            else if (IsPPTAvaliable() && _appPpt.SlideShowWindows.Count > 0)
            {
                _appPptDoc.SlideShowWindow.Activate();
            }


            IPreviewPage submitPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage);
            //确保老师提交按钮点击之后不会激活老师端。
            this.Activity.Host.BeginInvoke(new MethodInvoker(() =>
                {
                    if (submitPage.Visiable)
                    {
                        submitPage.Active();
                    }
                }), null);
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        public override void Close(bool hideOnly)
        {
            try
            {
                // Decks hand closing to the PowerPoint preview page and always pass false,
                // whatever hideOnly is.
                if (!_isTbkFile)
                {
                    if (ClassConfig.Instance.PPTEnvironmentStatus >= 50)
                    {
                        ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTErrorPage, -1).Close(false);
                    }
                    else
                    {
                        ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, -1).Close(false);
                    }
                }
                else
                {
                    //关闭预览组件的教案进程
                    if (this._appTbk != null && !this._appTbk.HasExited)
                    {
                        this._appTbk.Kill();
                        this._appTbk = null;
                    }

                    if (Win32API.IsWindowVisible(this.PageHandle))
                    {
                        Win32API.CloseWindow(this.PageHandle);
                        Logger.Instance.Error("向电子教案发送关闭命令：PageHandle:{0}", this.PageHandle);
                    }

                    // The base close runs only on the .tbk path.
                    base.Close(hideOnly);
                }
            }
            catch { }
            finally
            {
                // Runs after any outcome, including swallowed exceptions, so the taskbar is always
                // shown again.
                Win32API.ShowWindowsTaskbar();
            }
        }

        /// <summary>
        /// Polls up to 20 times, 500 ms apart, and returns whether or not the window became
        /// visible.
        /// </summary>
        private void WaitForWindowVisable(IntPtr handle)
        {
            int repeat = 20;
            while (repeat > 0 && !Win32API.IsWindowVisible(handle))
            {
                Thread.Sleep(500);
                repeat--;
            }
        }
        /// <summary>
        /// Waits up to about ten seconds until PowerPoint's active presentation has this exact full
        /// path. An empty presentation list keeps it waiting.
        /// </summary>
        private void WaitForActivePresentation(string fullName)
        {
            int repeat = 20;
            while (repeat > 0
                && (_appPpt.Presentations.Count == 0 || (_appPpt.Presentations.Count > 0 && _appPpt.ActivePresentation.FullName != fullName)))
            {
                Thread.Sleep(500);
                repeat--;
            }
        }

        /// <summary>
        /// Returns after at most 20 polls, 500 ms apart, even if no window appeared, so the caller
        /// can still read a zero handle.
        /// </summary>
        private void WaitForWindow()
        {
            int repeat = 20;
            while (repeat > 0 && _appTbk.MainWindowHandle == IntPtr.Zero)
            {
                Thread.Sleep(500);
                repeat--;
            }
        }

        /// <summary>
        /// 确定PPT对象是否还有效
        /// </summary>
        /// <returns>是否有效</returns>
        private bool IsPPTAvaliable()
        {
            // The inner block only logs which check failed and swallows its own errors. A COM call
            // on a PowerPoint that has already exited throws, and the outer catch turns that into
            // false.
            try
            {
                try
                {
                    if (_appPpt == null)
                        Logger.Instance.Error("PPT判断出错,_appPpt is null");
                    else if (_appPpt.Presentations.Count == 0)
                        Logger.Instance.Error("PPT判断出错,_appPpt.Presentations.Count == 0");
                    if (_appPptDoc == null)
                        Logger.Instance.Error("PPT判断出错,_appPptDoc == null");
                }
                catch { }
                return _appPpt != null && _appPpt.Presentations.Count > 0 && _appPptDoc != null;
            }
            catch (Exception e)
            {
                Logger.Instance.Error("PPT出错," + e.Message);
                return false;
            }
        }
        /// <summary>
        /// 解压缩文件
        /// </summary>
        /// <param name="zpath">压缩包路径</param>
        /// <param name="topath">解压路径</param>
        public static bool UnzipCallBack(string zpath, string topath)
        {
            // Existing files are overwritten without prompting. Any failure, such as a missing or
            // damaged archive, returns false instead of throwing.
            try
            {
                using (ZipFile zip = new ZipFile(zpath))
                {
                    zip.ExtractAll(topath, ExtractExistingFileAction.OverwriteSilently);
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        #endregion Methods 
    }
}
