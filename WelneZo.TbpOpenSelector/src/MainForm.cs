/*
 * Runs as an invisible form that decides how a lesson-plan file is opened and then closes itself.
 * On load, OpenOptFlowMethod is queued onto the UI thread. When the file comes from the teaching
 * platform, it first copies course, lesson, teacher and class ids into Tb5DataHelper and starts
 * background downloads of the lesson package and the student and group data. It then either starts
 * the authoring application with the original arguments or hands both downloaders to a
 * BeginClassFlowController. The Bcfc_* handlers forward that controller's progress, speed,
 * messages and errors to a BeginClassWindow, while the WebDownloader_* handlers feed the selection
 * window's progress bar.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WelneZo.BeginClassLib;
using System.Diagnostics;
using System.Threading;
using System.IO;
using WelneZo;
using TRACEBoard.Logger;
using System.Net;
using WelneZo.OSControlLibs;
using TraceBoard.Models.Objects.Cloud;

namespace WelneZo.TbpOpenSelector
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Stays null unless a platform lesson with a positive lessonstatus is opened under
        /// TraceClassService; the selection window's Loaded check and BeginClassFlowController both
        /// accept it as null.
        /// </summary>
        private WebFileDownloader _WebFileDownloader = null;
        /// <summary>
        /// Created and started only for files opened by play with PLInfo present; otherwise it
        /// reaches BeginClassFlowController as null.
        /// </summary>
        private ClassDataDownController _ClassDataDownloader = null;
        /// <summary>
        /// Null until the direct-class branch runs, which is why the flow handlers test it before
        /// use.
        /// </summary>
        private BeginClassWindow _BeginClassWindow = null;
        private StartWithWindow _StartWithWindow = null;
        private BeginClassFlowController _Bcfc = null;
        /// <summary>
        /// Null or empty when no authoring application path is found; this disables that option and
        /// decides the start type.
        /// </summary>
        private string WelneZoAppFile = null;

        public MainForm()
        {
            InitializeComponent();
        }

        //加载
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Keeps the form invisible; the only UI the user sees comes from the WPF windows
            // created later.
            this.Opacity = 0;
            this.Visible = false;

            // The background thread only marshals OpenOptFlowMethod back to the UI thread with
            // Invoke. The flow therefore runs on the UI thread but outside the Load handler. A step
            // that throws is shown and ends the selector, which would otherwise stay running
            // without a window.
            Thread thrd = new Thread(new ThreadStart(() =>
            {
                MethodInvoker flowInvoker = null;

                try
                {
                    if (flowInvoker == null)
                        flowInvoker = new MethodInvoker(() =>
                        {
                            try
                            {
                                OpenOptFlowMethod();
                            }
                            catch (Exception ex)
                            {
                                TestLog.WriteLogAndRow(ex.ToString(), "void OpenOptFlowMethod()", "73", false, false);
                                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this.Close();
                            }
                        });

                    this.Invoke(flowInvoker);
                }
                catch { }
            }));

            thrd.IsBackground = true;
            thrd.Start();
        }

        //打开处理流程方法
        private void OpenOptFlowMethod()
        {
            // Read once here; the same value later gates the authoring option and is the
            // executable launched for OpenNow.
            this.WelneZoAppFile = Tb5DataHelper.GetWelneZoAppPath();

            #region 另存备课包的处理

            // Fills Tb5DataHelper's shared static ids from the platform payload; pointname,
            // lessonid and puserid overwrite existing values only when non-empty.
            if (Program.TbpOpenParameters.TBPStemFrom == TBPStemFromTypes.FPLessons &&
                Program.TbpOpenParameters.PLInfo != null)
            {
                //课程ID，课堂ID读取
                Tb5DataHelper.Rsid = Program.TbpOpenParameters.PLInfo.coursejson.sid;
                Tb5DataHelper.PointId = Program.TbpOpenParameters.PLInfo.coursejson.pointid;
                if (!string.IsNullOrEmpty(Program.TbpOpenParameters.PLInfo.coursejson.pointname))
                {
                    Tb5DataHelper.PointName = Program.TbpOpenParameters.PLInfo.coursejson.pointname;
                }
                if (!string.IsNullOrEmpty(Program.TbpOpenParameters.PLInfo.coursejson.lessonid))
                {
                    Tb5DataHelper.LessionId = Program.TbpOpenParameters.PLInfo.coursejson.lessonid;
                }

                if (Program.TbpOpenParameters.PLInfo.userlgnjson != null)
                {
                    PLUserLgnInfo _plUserLgnInfo = Program.TbpOpenParameters.PLInfo.userlgnjson;

                    //老师ID读取
                    if (!string.IsNullOrEmpty(_plUserLgnInfo.puserid))
                    {
                        Tb5DataHelper.TeacherSid = _plUserLgnInfo.puserid;
                    }
                }

                if (Program.TbpOpenParameters.PLInfo.userlgnjson.parraywait != null &&
                    Program.TbpOpenParameters.PLInfo.userlgnjson.parraywait.Count > 0)
                {
                    // Only the first entry of parraywait supplies the class and course ids; the
                    // remaining entries are ignored.
                    Tb5CourseInfo courseInfo = Program.TbpOpenParameters.PLInfo.userlgnjson.parraywait[0];

                    Tb5DataHelper.ClassId = courseInfo.pclassid;
                    Tb5DataHelper.CourseId = courseInfo.pcourseid;
                }

                if (!string.IsNullOrEmpty(Program.TbpOpenParameters.PLInfo.coursejson.lessonid) &&
                    Program.TbpOpenParameters.PLInfo.coursejson.lessonstatus > 0)
                {
                    #region 删课开课处理
                    // Pumps window messages and sleeps 1 ms per pass until AppRunWithType is no
                    // longer Default, so the UI stays responsive while this method blocks.
                    while (Program.AppRunWithType == RunWithAppTypes.Default)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(1);
                    }

                    if (Program.AppRunWithType == RunWithAppTypes.TraceClassService)
                    {
                        // The lesson id is appended directly after AppConfigAgent.UploadUrl, so
                        // that value must already end with a path separator.
                        Program.TbpOpenParameters.PLInfo.coursejson._tbpurl =
                            string.Format("{0}getfile.shtml?ftype=11&lessonid={1}",
                            AppConfigAgent.UploadUrl,
                            Program.TbpOpenParameters.PLInfo.coursejson.lessonid);
#region
                        // The file goes under the user's Documents folder in a per-login-name
                        // subfolder; a fresh GUID name means repeated opens never overwrite an
                        // earlier package.
                        string _localpath =
                            Path.Combine(new string[] { 
                                Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
                                "WelneZo", 
                                "我的教案",
                                Program.TbpOpenParameters.PLInfo.userlgnjson.plgnname,
                                Guid.NewGuid().ToString() + ".tbp" 
                            });

                        _WebFileDownloader = new WebFileDownloader(
                            Program.TbpOpenParameters.PLInfo.coursejson._tbpurl,
                            _localpath);
                        // Handlers are attached before Start so that no early progress or
                        // completion event is missed.
                        _WebFileDownloader.DownloadFileCompleted += new AsyncCompletedEventHandler(WebDownloader_DownloadFileCompleted);
                        _WebFileDownloader.DownloadProgressChanged += new DownloadProgressChangedExEventHandler(WebDownloader_DownloadProgressChanged);
                        _WebFileDownloader.DownloadSpeedValueChanged += new LongValueIncrementEventHandler(WebDownloader_DownloadSpeedValueChanged);

                        _WebFileDownloader.Start();
                        TestLog.WriteLogAndRow(
                            string.Format("TBP-URL: {0}",
                                Program.TbpOpenParameters.PLInfo.coursejson._tbpurl),
                                "void OpenOptFlowMethod()",
                                "107",
                                false,
                                false);
#endregion
                    }
                    #endregion
                }

                // Students are wrapped in a ClassStudents with parray set, and groups are passed
                // through unchanged; this download starts whatever the lesson status is.
                _ClassDataDownloader = new ClassDataDownController(
                    new ClassStudents() { parray = Program.TbpOpenParameters.PLInfo.pstudents },
                    Program.TbpOpenParameters.PLInfo.pgroups);

                _ClassDataDownloader.Start();
            }

            #endregion

            // Options are disabled in order: authoring when no app path exists, direct class when
            // BeginClassHelper forbids it, and direct class again for platform lessons whose
            // lessonstatus is 3.
            _StartWithWindow = new StartWithWindow();
            if (string.IsNullOrEmpty(this.WelneZoAppFile))
            {
                _StartWithWindow.DisableWelneZoClick();
            }

            if (!BeginClassHelper.IsCanBeginClass)
            {
                _StartWithWindow.DisableBeginClassClick();
            }

            #region  设置教师主界面不可快速上课的处理

            if (Program.TbpOpenParameters.TBPStemFrom == TBPStemFromTypes.FPLessons &&
                Program.TbpOpenParameters.PLInfo.coursejson.lessonstatus == 3)
            {
                _StartWithWindow.DisableBeginClassClick();
            }

            #endregion

            // Forces the bar to 100 once the window appears if there is nothing to wait for or the
            // download already finished, failed or was cancelled. Otherwise a completion that
            // fired before Loaded would leave the bar short.
            _StartWithWindow.Loaded += new System.Windows.RoutedEventHandler((e, m) =>
            {
                try
                {
                    if (this._WebFileDownloader == null ||
                        this._WebFileDownloader.DownStatus == DownloadStatus.Completed ||
                        this._WebFileDownloader.DownStatus == DownloadStatus.Error ||
                        this._WebFileDownloader.DownStatus == DownloadStatus.Abort
                        )
                    {
                        _StartWithWindow.SetLoadProgressValue(100);
                    }
                }
                catch { }
            });

            // Platform files never show the dialog: they default to OpenNow and become
            // BeginClassDirect once the run type is TraceClassService. For other files, OpenNow is
            // chosen silently when only the authoring app exists. The dialog appears whenever
            // direct class is allowed, and StartWithType is used only when ShowDialog returns
            // true.
            StartWithTypes _startType = StartWithTypes.None;
            if (Program.TbpOpenParameters.TBPStemFrom == TBPStemFromTypes.FPLessons)
            {
                _startType = StartWithTypes.OpenNow;

                if (Program.TbpOpenParameters.TBPStemFrom == TBPStemFromTypes.FPLessons)
                {
                    #region 如果为删课开课的话， 授课平台已经上课则直接开课

                    while (Program.AppRunWithType == RunWithAppTypes.Default)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(1);
                    }

                    if (Program.AppRunWithType == RunWithAppTypes.TraceClassService)
                    {
                        _startType = StartWithTypes.BeginClassDirect;
                    }
                    #endregion
                }
            }
            else
            {
                bool isWelneZoExists = !string.IsNullOrEmpty(this.WelneZoAppFile);
                bool isBeginClassExists = BeginClassHelper.IsCanBeginClass;

                if (isWelneZoExists || isBeginClassExists)
                {
                    if (isWelneZoExists && !isBeginClassExists)
                    {
                        _startType = StartWithTypes.OpenNow;
                    }
                    else
                    {
                        bool? _b = _StartWithWindow.ShowDialog();
                        if (_b != null && _b == true) _startType = _StartWithWindow.StartWithType;
                    }
                }
            }

            // None, for example when both options are unavailable or the dialog is cancelled,
            // skips straight to closing the form.
            if (_startType != StartWithTypes.None)
            {
                # region 解除下载事件
                // Detaches the selection window's handlers before the downloader is reused, so its
                // progress no longer reaches that window.
                if (this._WebFileDownloader != null)
                {
                    this._WebFileDownloader.DownloadFileCompleted -= new AsyncCompletedEventHandler(WebDownloader_DownloadFileCompleted);
                    this._WebFileDownloader.DownloadProgressChanged -= new DownloadProgressChangedExEventHandler(WebDownloader_DownloadProgressChanged);
                    this._WebFileDownloader.DownloadSpeedValueChanged -= new LongValueIncrementEventHandler(WebDownloader_DownloadSpeedValueChanged);
                }
                #endregion

                switch (_startType)
                {
                    case StartWithTypes.OpenNow:
                        try
                        {
                            if (!string.IsNullOrEmpty(this.WelneZoAppFile) &&
                            File.Exists(this.WelneZoAppFile))
                            {
                                string _line = "";
                                // Each argument is wrapped in double quotes and joined with
                                // spaces, e.g. ["a b", "c"] becomes "a b" "c" after Trim; an empty
                                // argument list gives an empty command line.
                                if (Program.RunArgs != null && Program.RunArgs.Length > 0)
                                {
                                    foreach (string s in Program.RunArgs)
                                    {
                                        _line += string.Format(" \"{0}\"", s);
                                    }
                                    _line = _line.Trim();
                                } 

                                Process.Start(this.WelneZoAppFile,
                                _line);

                                // Keeps pumping messages for 2000 passes of at least 1 ms each,
                                // roughly two seconds or more, before the form closes after the
                                // launch.
                                for (int i = 0; i < 2000; i++)
                                {
                                    System.Windows.Forms.Application.DoEvents();
                                    Thread.Sleep(1);
                                }
                            }
                        }
                        catch { }
                        break;
                    case StartWithTypes.BeginClassDirect:
                        #region 教师平台直接上课
                        this._BeginClassWindow = new BeginClassWindow();
                        this._BeginClassWindow.HyperlinkClick += new System.Windows.RoutedEventHandler(BeginClassWindow_HyperlinkClick);

                        // The flow controller takes over both downloaders exactly as they are, so
                        // either may be null, for example for a local file.
                        this._Bcfc = new BeginClassFlowController(
                            Program.TbpOpenParameters,
                            this._WebFileDownloader,
                            this._ClassDataDownloader);

                        this._Bcfc.ProgressChanged += new LongValueIncrementEventHandler(Bcfc_ProgressChanged);
                        this._Bcfc.DownloadSpeedValueChanged += new LongValueIncrementEventHandler(Bcfc_DownloadSpeedValueChanged);
                        this._Bcfc.MessageTextChanged += new EventHandler(Bcfc_MessageTextChanged);
                        this._Bcfc.WhenNeedUserCheckReClassModel += new NeedDialogResultEventHandler(Bcfc_WhenNeedUserCheckReClassModel);
                        this._Bcfc.WhenNeedShowStuDownError += new EventHandler(Bcfc_WhenNeedShowStuDownError);
                        this._Bcfc.WhenNeedShowTbpDownError += new EventHandler(Bcfc_WhenNeedShowTbpDownError);
                        this._Bcfc.FailServer += new FailServerEventHandler(Bcfc_FailServer);

                        // Gives the controller this hidden form's window handle, the same window
                        // whose WndProc reacts to message ClassServerWinMsgCmds.EXITNOINFO.
                        this._Bcfc.Handle = this.Handle;

                        TryCloseHToolsWaitWindow();

                        #region 如果是本地课件
                        if (Program.TbpOpenParameters.TBPStemFrom == TBPStemFromTypes.Local)
                        {
                            this._BeginClassWindow.SetViewText("正在载入课件");
                        }
                        #endregion

                        // Starting the flow on Loaded guarantees the window exists before the
                        // controller raises its first progress or message event.
                        this._BeginClassWindow.Loaded +=
                            new System.Windows.RoutedEventHandler(
                                (e, m) =>
                                {
                                    this._Bcfc.Start();
                                }
                        );

                        // Blocks until the begin-class window closes, either normally or through
                        // the custom message handled in WndProc.
                        this._BeginClassWindow.ShowDialog();
                        #endregion
                        break;
                }
            }

            try
            {
                // Reached after every branch, including None, so the selector never stays running
                // once the flow ends.
                this.Close();
            }
            catch { }
        }

        #region Flow Events

        //txt hyper(Hyperlink Click)
        private void BeginClassWindow_HyperlinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Documents.Hyperlink _hyperlink = sender as
                System.Windows.Documents.Hyperlink;
            if (_hyperlink != null && _hyperlink.Tag != null)
            {
                string _tag = _hyperlink.Tag.ToString();
                // The hyperlink Tag text selects which failed stage the controller resumes; any
                // other tag is ignored.
                switch (_tag)
                {
                    case "DownTbpFileError_Continue":
                        if (this._Bcfc != null)
                        {
                            _Bcfc.Recover_BeginClass_Flow_TbpDownError();
                        }
                        break;
                    case "DownStuInfoError_Continue":
                        if (this._Bcfc != null)
                        {
                            _Bcfc.Recover_BeginClass_Flow_StuDownError();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        //Bcfc事件： (下载课件失败)
        private void Bcfc_WhenNeedShowTbpDownError(object sender, EventArgs e)
        {
            this._BeginClassWindow.ShowTbpDownErrorMsg();
        }
        //Bcfc事件：(stuinfo下载失败)
        private void Bcfc_WhenNeedShowStuDownError(object sender, EventArgs e)
        {
            this._BeginClassWindow.ShowStuErrorMsg();
        }
        //Bcfc事件:(服务器忙)
        private void Bcfc_FailServer(string msg)
        {
            try
            {
                if (this._BeginClassWindow != null)
                {
                    this._BeginClassWindow.SetViewErrorText(msg);
                }
            }
            catch { }
        }

        //Bcfc事件: (正式开始上课需用户再次确认要恢复还是重新上课)
        private DialogResult Bcfc_WhenNeedUserCheckReClassModel(object send, DialogResultEventArgs e)
        {
            // Asks the user on the UI thread through Invoke and returns Yes if the box cannot be
            // shown. Yes restarts the class and No resumes it, matching the buttons in the
            // message.
            MethodInvoker lsMth = null;
            DialogResult lsDialogResult = DialogResult.Yes;

            var lsIsExecCmp = false;
            try
            {
                if (lsMth == null) lsMth = new MethodInvoker(() =>
                {
                    try
                    {
                        lsDialogResult = MessageBox.Show(
                        "智动课堂正在上课中，重新上课点击\"是\",恢复上课点击\"否\"",
                        "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }
                    catch { }
                    // Set in the delegate even after a failed MessageBox, and in the outer catch
                    // when Invoke throws, so the wait loop below always ends.
                    lsIsExecCmp = true;
                });

                this.Invoke(lsMth);//通知窗体显示
            }
            catch { lsIsExecCmp = true; }

            // Invoke runs synchronously, so the flag is normally already set by this point;
            // otherwise the loop polls it every 35 ms.
            while (!lsIsExecCmp)
            {
                System.Threading.Thread.Sleep(35);
            } 

            return lsDialogResult;
        }

        //Bcfc事件: (提示信息改变)
        private void Bcfc_MessageTextChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._BeginClassWindow != null)
                {
                    // Reads the current text from the controller that raised the event rather than
                    // from the event arguments.
                    this._BeginClassWindow.SetViewText((sender as BeginClassFlowController).StatusMsgText);
                }
            }
            catch { }
        }
        //TbpOpenWindow事件: (进度改变事件)
        private void Bcfc_ProgressChanged(long incrementValue)
        {
            try
            {
                if (this._BeginClassWindow != null)
                {
                    // The value is treated as an absolute percentage despite its parameter name
                    // and is truncated to int.
                    this._BeginClassWindow.SetProgressPercentage((int)(incrementValue));
                }
            }
            catch { }
        }
        //_Bcfc事件: (下载速度)
        private void Bcfc_DownloadSpeedValueChanged(long incrementValue)
        {
            try
            {
                if (this._BeginClassWindow != null)
                {
                    // A negative speed clears the display with null; zero or more is formatted by
                    // Tb5DataHelper.ConvertFileSize and suffixed with "/S".
                    if (incrementValue >= 0)
                    {
                        this._BeginClassWindow.SetSpeedValue(
                            Tb5DataHelper.ConvertFileSize(incrementValue, 1, " ") + "/S");
                    }
                    else
                    {
                        this._BeginClassWindow.SetSpeedValue(null);
                    }
                }
            }
            catch { }
        }

        //StartWithWindows事件:(课件已经下载完成)
        private void WebDownloader_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (this._StartWithWindow != null)
                {
                    // Fills the bar for any completion, without checking e.Error or e.Cancelled.
                    this._StartWithWindow.SetLoadProgressValue(100);
                }
            }
            catch { }
        }
        //StartWithWindows事件：(下载进度)
        private void WebDownloader_DownloadProgressChanged(object sender, DownloadProgressChangedExEventArgs e)
        {
            try
            {
                if (this._StartWithWindow != null)
                {
                    // ProgressPercentage is scaled by 100 as a fraction, e.g. 0.456 becomes 45.6
                    // and rounds to 46. Results of 0 are skipped, so the bar never moves backward
                    // to zero.
                    int prog = Convert.ToInt32(Math.Round(e.ProgressPercentage * 100d, 0));
                    if (prog > 0)
                    {
                        this._StartWithWindow.SetLoadProgressValue(prog);
                    }
                }
            }
            catch { }
        }
        //StartWithWindows事件：(下载速度)
        private void WebDownloader_DownloadSpeedValueChanged(long incrementValue)
        {

        }
        #endregion

        //尝试关闭教师端上课工具的等待提示窗口
        private void TryCloseHToolsWaitWindow()
        {
            try
            {
                // The request is sent only when that tools process is running; the response is
                // never read.
                Process[] processes = Process.GetProcessesByName("WelneZo.HSTools");
                if (processes != null && processes.Length > 0)
                {
                    WebClient client = new WebClient();
                    // Clearing the proxy sends the local request directly instead of through any
                    // system proxy.
                    client.Proxy = null;
                    client.DownloadStringAsync(new Uri("http://localhost:9006/showmsgwin.acx?wt=waitw&et=-1"));
                }
            }
            catch { }
        }

        //窗体消息：
        protected override void WndProc(ref Message m)
        {
            #region 关闭WelneZo &  的启动摆渡MainWND

            // This custom message closes the begin-class window first, which ends its ShowDialog,
            // then closes this form, and skips base processing.
            if (m.Msg == ClassServerWinMsgCmds.EXITNOINFO)
            {
                try
                { 
                    if (this._BeginClassWindow != null)
                    {
                        this._BeginClassWindow.Close();
                    }
                }
                catch { }

                try
                {
                    this.Close();
                }
                catch { }
                return;
            }

            #endregion

            base.WndProc(ref m);
        }
    }
}
