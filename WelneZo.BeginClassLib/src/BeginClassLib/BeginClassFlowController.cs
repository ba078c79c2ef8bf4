/*
 * Runs the steps that prepare a class on a background worker and reports them to the caller
 * through events. Start launches ExecControlMethod, which gets the courseware in one of two ways:
 * it waits for a web download, or it uploads a newly created empty courseware to obtain a lesson
 * id. It then unzips the file into the work folder, adjusts its package config, loads offline or
 * class data, and hands over to a BeginClassConnectionClient. Overall progress is mapped into
 * fixed bands: download 0–60, unzip 60–80, class data 80–90, connection 90–100. Error dialogs are
 * coordinated through two flags that the worker polls and the Recover methods clear, and any
 * exception thrown inside ExecControlMethod becomes a FailServer event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelneZo.TBPUploadLib;
using WelneZo.TBPUploadLib.PLPackages;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace WelneZo.BeginClassLib
{
    public class BeginClassFlowController
    {
        #region 事件 Events

        /// <summary>
        /// Carries the file downloader's speed values; the flow itself raises it with -1 at three
        /// points between stages.
        /// </summary>
        public event LongValueIncrementEventHandler DownloadSpeedValueChanged;
        
        /// <summary>
        /// Carries one overall 0–100 value built from the stage bands in each handler, plus the
        /// fixed values 90 and 92.
        /// </summary>
        public event LongValueIncrementEventHandler ProgressChanged;

        public event EventHandler MessageTextChanged;

        /// <summary>
        /// Relayed from the connection client; whatever a subscriber returns is handed back to the
        /// client, Yes when nobody subscribes.
        /// </summary>
        public event NeedDialogResultEventHandler WhenNeedUserCheckReClassModel;

        public event FailServerEventHandler FailServer;

        /// <summary>
        /// Raised when class data reports DownStuError, either at the start of the flow or on its
        /// completion event; the flag is set just before, so the worker later waits until
        /// Recover_BeginClass_Flow_StuDownError runs.
        /// </summary>
        public event EventHandler WhenNeedShowStuDownError;

        /// <summary>
        /// True while the student-data error is being shown; the worker polls it every 35 ms before
        /// copying class data, and only Recover_BeginClass_Flow_StuDownError sets it back to false.
        /// </summary>
        bool IsStuDownErrorShowed = false;
        /// <summary>
        /// Call this once the user has dealt with the student-data error; until then the worker
        /// stays in its wait loop and the class does not start.
        /// </summary>
        public void Recover_BeginClass_Flow_StuDownError()
        {
            IsStuDownErrorShowed = false;
        }

        /// <summary>
        /// Raised each time the courseware download ends in a status other than Completed; with no
        /// subscriber the flow throws instead of retrying.
        /// </summary>
        public event EventHandler WhenNeedShowTbpDownError;

        /// <summary>
        /// True while the download error is shown; when it is cleared the worker calls ReStart on
        /// the downloader, so each recovery triggers one more download attempt.
        /// </summary>
        bool IsTbpDownErrorShowed = false;
        /// <summary>
        /// Releases the waiting worker, which restarts the courseware download and waits for its
        /// outcome again.
        /// </summary>
        public void Recover_BeginClass_Flow_TbpDownError()
        {
            IsTbpDownErrorShowed = false;
        }


        #endregion

        /// <summary>
        /// The flow reads the courseware source from this selection and writes TBPFilePath and
        /// PLInfo.coursejson.lessonid back into it.
        /// </summary>
        private TbpOpenSelectParameters m_SltOpenParams;
        public TbpOpenSelectParameters SltOpenParams
        {
            get { return this.m_SltOpenParams; }
            private set { this.m_SltOpenParams = value; }
        }

        /// <summary>
        /// Optional; for a lesson source, the flow waits for this downloader and uses its SavePath
        /// as the courseware file.
        /// </summary>
        private WebFileDownloader m_FileDownloader;
        public WebFileDownloader FileDownloader
        {
            get { return this.m_FileDownloader; }
            private set { this.m_FileDownloader = value; }
        }

        /// <summary>
        /// Optional; for a lesson source, its progress is mapped into the 80–90 band and its data
        /// is copied to class.xml in the temporary class folder.
        /// </summary>
        private ClassDataDownController m_ClassDataDownloader;
        public ClassDataDownController ClassDataDownloader
        {
            get { return this.m_ClassDataDownloader; }
            private set { this.m_ClassDataDownloader = value; }
        }

        private object m_Tag_0;
        public object Tag_0
        {
            get { return this.m_Tag_0; }
            set { this.m_Tag_0 = value; }
        }        

        /// <summary>
        /// Passed to GetClassState at the final step and read only there, so it must be set before
        /// the worker reaches that point.
        /// </summary>
        private IntPtr m_Handle;
        public IntPtr Handle
        {
            get { return this.m_Handle; }
            set { this.m_Handle = value; }
        }

        private string statusMsgText = null;
        public string StatusMsgText
        {
            get
            {
                return this.statusMsgText; 
            }
            // Raises MessageTextChanged on every assignment, even when the text is unchanged, and
            // swallows subscriber exceptions so the flow keeps going.
            private set 
            {
                this.statusMsgText = value;
                try
                {
                    if (MessageTextChanged != null)
                    {
                        MessageTextChanged(this, new EventArgs());
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Captured once in the constructor; the courseware is unzipped here and both config files
        /// are read and rewritten here.
        /// </summary>
        private string m_TBPWorkFolder;
        public string TBPWorkFolder
        {
            get { return this.m_TBPWorkFolder; }
            private set { this.m_TBPWorkFolder = value; }
        }

        /// <summary>
        /// Either downloader may be null; for a lesson source the flow then uploads an empty
        /// courseware or relies on a TBPFilePath already present in the parameters.
        /// </summary>
        public BeginClassFlowController(TbpOpenSelectParameters sltParams, WebFileDownloader webFileDownloader=null, ClassDataDownController classDataDownloader=null)
        {
            this.SltOpenParams = sltParams;
            this.FileDownloader = webFileDownloader;
            this.ClassDataDownloader = classDataDownloader;
            this.TBPWorkFolder = Tb5DataHelper.TbpWorkFolder;
        }

        Thread threadExecControl = null;

        bool IsStarted = false;
        /// <summary>
        /// Runs the flow once; later calls return at once, so an instance cannot be rerun. The
        /// thread is a background thread, so it does not keep the process alive, and events raised
        /// by ExecControlMethod run on it rather than on the caller's thread.
        /// </summary>
        public void Start()
        {
            if (IsStarted)
            {
                return;
            }

            IsStarted = true;
            threadExecControl = new Thread(new ThreadStart(ExecControlMethod));
            threadExecControl.IsBackground = true;
            threadExecControl.Start();
        }

              

        /// <summary>
        /// Runs every stage in sequence. Each failure is thrown as an exception whose message
        /// becomes the FailServer text, so no later stage runs. Nothing happens when SltOpenParams
        /// is null.
        /// </summary>
        private void ExecControlMethod()
        {
            try
            {
                // Checked first, so no download or upload starts when the class service cannot be
                // used.
                if (!BeginClassHelper.IsCanBeginClass)
                {
                    throw new Exception("智动课堂服务未安装或没有正常工作，无法开始上课。");
                }

                if (this.SltOpenParams != null)
                {                    

                    if (this.SltOpenParams.TBPStemFrom == TBPStemFromTypes.FPLessons)
                    {
                        // A lesson status of 3 refuses to start the same lesson again.
                        if (this.SltOpenParams.PLInfo.coursejson.lessonstatus == 3)
                        {
                            throw new Exception("授课已结束，不能重复上课。");
                        }

                        if (this.ClassDataDownloader != null)
                        {
                            // Student data may already have failed before the flow subscribes, so
                            // the error is checked here as well as in the completion handler.
                            if (this.ClassDataDownloader.DownStatus == CreateClassDataState.DownStuError)
                            {
                                try
                                {
                                    if (WhenNeedShowStuDownError != null)
                                    {
                                        this.IsStuDownErrorShowed = true;
                                        this.WhenNeedShowStuDownError(this, new EventArgs());
                                    }
                                }
                                catch
                                { }
                            }

                            this.ClassDataDownloader.ProgressChanged += new IntValueIncrementEventHandler(this.ClassDataDownloader_ProgressChanged);
                            this.ClassDataDownloader.DownloadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.ClassDataDownloader_DownloadCompleted);
                        }

                        if (this.FileDownloader != null)
                        {
                            StatusMsgText = "正在下载网络课件...";

                            this.FileDownloader.DownloadSpeedValueChanged += new LongValueIncrementEventHandler(this.FileDownloader_DownloadSpeedValueChanged);
                            this.FileDownloader.DownloadProgressChanged += new DownloadProgressChangedExEventHandler(this.FileDownloader_DownloadProgressChanged);
                            this.FileDownloader.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.FileDownloader_DownloadFileCompleted);

                            // Loops until the download completes. Each failure either waits for
                            // the user through the error event and restarts, or throws when nobody
                            // listens.
                            while (true)
                            {
                                // Polls every 35 ms while the download is pending; any other
                                // status ends the wait, and only Completed counts as success.
                                while (this.FileDownloader.DownStatus == DownloadStatus.Default
                                    || this.FileDownloader.DownStatus == DownloadStatus.Analyzing
                                    || this.FileDownloader.DownStatus == DownloadStatus.Downloading)
                                {
                                    System.Threading.Thread.Sleep(35);
                                }


                                if (this.FileDownloader.DownStatus == DownloadStatus.Completed)
                                {
                                    this.SltOpenParams.TBPFilePath = this.FileDownloader.SavePath;
                                    break;
                                }
                                else
                                {
                                    if (WhenNeedShowTbpDownError != null)
                                    {
                                        this.IsTbpDownErrorShowed = true;
                                        this.WhenNeedShowTbpDownError(this, new EventArgs());

                                        // Blocks until Recover_BeginClass_Flow_TbpDownError clears
                                        // the flag.
                                        while (this.IsTbpDownErrorShowed)
                                        {
                                            System.Threading.Thread.Sleep(35);
                                        }

                                        this.FileDownloader.ReStart();
                                    }
                                    else
                                    {
                                        throw new Exception("课件下载失败，请稍后重试。");
                                    }
                                }

                            }
                        }
                        else if (string.IsNullOrEmpty(this.SltOpenParams.PLInfo.coursejson.lessonid)
                            || this.SltOpenParams.PLInfo.coursejson.lessonstatus == 0)
                        {
                            // Reached without a downloader when the lesson has no id or has status
                            // 0. An empty courseware is created and uploaded synchronously so the
                            // server returns a lesson id.
                            StatusMsgText = "正在努力加载，即刻上课...";

                            //说明教案没有被上传，需要提交一个空课件顶着
                            Dictionary<string, string> emptyTBPDatas = this.GetCreateNewTBPFileDatas();
                            string emptyTbpFile = TBPUploadHelper.CreateNewEmptyTBP(emptyTBPDatas);
                            if (!string.IsNullOrEmpty(emptyTbpFile) && File.Exists(emptyTbpFile))
                            {
                                ServerConnectParameters scParams = new ServerConnectParameters();
                                scParams.ServerIp = this.SltOpenParams.PLInfo.ip;
                                // Ports are parsed with 0 as the fallback value.
                                scParams.HttpPort = System.ObjectDataEx.ToIntEx(this.SltOpenParams.PLInfo.httpport,0);
                                scParams.SocketPort = System.ObjectDataEx.ToIntEx(this.SltOpenParams.PLInfo.socketport, 0);

                                TBPUploadParameters upParams = new TBPUploadParameters();
                                upParams.Rsid = this.SltOpenParams.PLInfo.coursejson.sid;
                                upParams.TeacherSid = this.SltOpenParams.PLInfo.userlgnjson.puserid;
                                upParams.LessionId = this.SltOpenParams.PLInfo.coursejson.lessonid;
                                // Class and time values come from the first waiting entry in
                                // parraywait.
                                upParams.ClassId = this.SltOpenParams.PLInfo.userlgnjson.parraywait[0].pclassid;
                                upParams.PointId = this.SltOpenParams.PLInfo.coursejson.pointid;
                                upParams.PointName = this.SltOpenParams.PLInfo.coursejson.pointname;
                                upParams.StartTimeTicks = this.SltOpenParams.PLInfo.userlgnjson.parraywait[0].pstarttime;
                                upParams.EndTimeTicks = this.SltOpenParams.PLInfo.userlgnjson.parraywait[0].pendtime;
                                upParams.TeachingPlanName = this.SltOpenParams.PLInfo.coursejson.pointname;
                                upParams.WaitUploadFile = emptyTbpFile;

                                // An empty result leaves the previous lesson id and TBPFilePath as
                                // they were.
                                string lessonId = TBPUploadHelper.UploadTBPSynch(scParams, upParams);
                                
                                //库里有Lession记录
                                if (!string.IsNullOrEmpty(lessonId))
                                {
                                    // The id goes both into the shared Tb5DataHelper and into the
                                    // selection, and the empty file becomes the courseware to
                                    // open.
                                    Tb5DataHelper.LessionId = lessonId;

                                    this.SltOpenParams.PLInfo.coursejson.lessonid = lessonId;
                                    this.SltOpenParams.TBPFilePath = emptyTbpFile;
                                }
                            }

                            // This tests the id, not the upload result, so a lesson that already
                            // had an id with status 0 continues even if this upload failed; the
                            // file check below then decides.
                            if (string.IsNullOrEmpty(this.SltOpenParams.PLInfo.coursejson.lessonid))
                            {
                                TRACEBoard.Logger.TestLog.WriteLogAndRow(string.Format("EmptyTBPFile[{0}]: {1}", File.Exists(emptyTbpFile), emptyTbpFile), "void ExecControlMethod()", "226");
                                TRACEBoard.Logger.TestLog.WriteLogAndRow("上传空课件失败。", "void ExecControlMethod()", "227");
                                throw new Exception("获取课件信息失败，请稍后重试。");
                            }
                        }
                    }
                    
                    // Every path meets here: a downloaded file, the empty courseware, or a path
                    // set by the caller.
                    if (!File.Exists(this.SltOpenParams.TBPFilePath))
                    {
                        throw new Exception("课件不存在，请稍后重试。");
                    }

                    TRACEBoard.Logger.TestLog.WriteLogAndRow(string.Format("TBPFilePath: {0}", this.SltOpenParams.TBPFilePath), "void ExecControlMethod()", "171");
                    TRACEBoard.Logger.TestLog.WriteLogAndRow(string.Format("TBPWorkFolder: {0}", this.TBPWorkFolder), "void ExecControlMethod()", "172");

                    if (this.DownloadSpeedValueChanged != null)
                    { 
                        // The same -1 call is repeated after unzipping and after the class-data
                        // step.
                        this.DownloadSpeedValueChanged(-1);
                    }
                    
                    StatusMsgText = "正在努力加载，即刻上课...";                    

                    // Unzip progress goes through UnzipTbp_ProgressChanged into the 60–80 band.
                    bool bUnzip = TBPPackageHelper.UnzipTbp(
                        this.SltOpenParams.TBPFilePath, 
                        this.TBPWorkFolder, 
                        new IntValueIncrementEventHandler(UnzipTbp_ProgressChanged));

                    if (!bUnzip)
                    {
                        throw new Exception("载入课件出错，请稍后重试。");
                    }

                    // Runs after unzipping because it inspects and rewrites files inside the work
                    // folder.
                    this.CheckAndChangeCoursewareType();
                    
                    if (this.SltOpenParams.TBPStemFrom == TBPStemFromTypes.Local)
                    {
                        // Local courseware carries its lesson and server values in its own config,
                        // which are copied into shared settings here.
                        this.OfflineTBPBaseInfoGetter();                        
                    }

                    if (this.DownloadSpeedValueChanged != null)
                    {
                        this.DownloadSpeedValueChanged(-1);
                    }

                    if (this.SltOpenParams.TBPStemFrom == TBPStemFromTypes.FPLessons)
                    {
                        StatusMsgText = "正在努力加载，即刻上课...";

                        if (this.ClassDataDownloader != null)
                        {
                            // Waits for the class-data download to leave Default, then for any
                            // shown student-data error to be cleared, before copying.
                            while (this.ClassDataDownloader.DownStatus == CreateClassDataState.Default)
                            {
                                System.Threading.Thread.Sleep(35);
                            }

                            while (IsStuDownErrorShowed)
                            {
                                System.Threading.Thread.Sleep(35);
                            }

                            // Copies to class.xml under Tb5DataHelper.TbpWorkFolderClassForTemp,
                            // then reports 90, the top of the class-data band.
                            this.ClassDataDownloader.CopyClassDatas(Path.Combine(Tb5DataHelper.TbpWorkFolderClassForTemp, "class.xml"));

                            if (this.ProgressChanged != null)
                            {
                                this.ProgressChanged(90);
                            }
                        }
                    }

                    if (this.DownloadSpeedValueChanged != null)
                    {
                        this.DownloadSpeedValueChanged(-1);
                    }

                    StatusMsgText = "正在努力加载，即刻上课...";
                    // Fixed value sent just before the connection step.
                    this.SetProgressValue(92);

                    BeginClassConnectionClient bccClient = new BeginClassConnectionClient();
                    bccClient.WhenNeedUserCheckReClassModel += new NeedDialogResultEventHandler(this.BccClient_WhenNeedUserCheckReClassModel);
                    bccClient.FailServer += new FailServerEventHandler(this.BccClient_FailServer);
                    bccClient.ProgressChanged += new IntValueIncrementEventHandler(this.BccClient_ProgressChanged);
                    // Lesson sources connect as NewWork, every other source as Local.
                    bccClient.TBPStemClassType = GetTBPStemClassType();
                    // Final step; from here on, progress, re-class questions and failures come
                    // from the client and are relayed by the BccClient handlers.
                    bccClient.GetClassState(this.Handle);

                }
            }
            catch (Exception ex)
            {
                // Every stage failure reports its message through FailServer.
                this.BccClient_FailServer(ex.Message);
            }

          
        }

        /// <summary>
        /// Clamps to 0–100 and maps into 90–100 as 90 + round(v × 0.1), so 37 gives 90 + 4 = 94.
        /// </summary>
        void BccClient_ProgressChanged(int incrementValue)
        {
            try
            {
                if (this.ProgressChanged != null)
                {
                    int curValue = incrementValue;
                    if (curValue < 0)
                    { curValue = 0; }
                    else if (curValue > 100)
                    { curValue = 100; }

                    curValue = 90 + Convert.ToInt32(Math.Round(curValue * 0.1));

                    this.ProgressChanged(curValue);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Also used for the flow's own exceptions; subscriber exceptions are swallowed.
        /// </summary>
        void BccClient_FailServer(string msg)
        {
            try
            { 
                if (this.FailServer != null)
                {
                    this.FailServer(msg);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Defaults to Yes and stays Yes when there is no subscriber or the subscriber throws,
        /// because the result is only assigned after the call returns.
        /// </summary>
        DialogResult BccClient_WhenNeedUserCheckReClassModel(Object send, DialogResultEventArgs e)
        {
            DialogResult bccClientDR = DialogResult.Yes;
            try
            {
                if (this.WhenNeedUserCheckReClassModel != null)
                {
                    bccClientDR = this.WhenNeedUserCheckReClassModel(this, e);
                }
            }
            catch
            { }

            return bccClientDR;
        }

        /// <summary>
        /// Sends the value unchanged; used for the fixed 92 step.
        /// </summary>
        private void SetProgressValue(long progressValue)
        {
            try
            {
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(progressValue);
                }
            }
            catch
            { }            
        }

        /// <summary>
        /// Clamps and maps class-data progress into 80–90. Math.Round rounds halves to even, so 45
        /// gives 4.5 → 4 and a reported 84.
        /// </summary>
        private void ClassDataDownloader_ProgressChanged(int incrementValue)
        {
            try
            {
                if (this.ProgressChanged != null)
                {
                    int curValue = incrementValue;
                    if (curValue < 0)
                    { curValue = 0; }
                    else if (curValue > 100)
                    { curValue = 100; }

                    curValue = 80 + Convert.ToInt32(Math.Round(curValue * 0.1));

                    this.ProgressChanged(curValue);
                }
            }
            catch
            { }

        }

        /// <summary>
        /// On DownStuError it marks the error as shown and raises the event, which makes the worker
        /// wait at the copy step.
        /// </summary>
        private void ClassDataDownloader_DownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (this.ClassDataDownloader.DownStatus == CreateClassDataState.DownStuError)
            {
                try
                {
                    if (WhenNeedShowStuDownError != null)
                    {
                        this.IsStuDownErrorShowed = true;
                        this.WhenNeedShowStuDownError(this, new EventArgs());
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Clamps and maps unzip progress into 60–80 as 60 + round(v × 0.2), so 50 gives 70 and 100
        /// gives 80.
        /// </summary>
        private void UnzipTbp_ProgressChanged(int incrementValue)
        {
            try
            {
                if (this.ProgressChanged != null)
                {
                    int curValue = incrementValue;
                    if (curValue < 0)
                    { curValue = 0; }
                    else if (curValue > 100)
                    { curValue = 100; }

                    curValue = 60 + Convert.ToInt32(Math.Round(curValue * 0.2));

                    this.ProgressChanged(curValue);
                }
            }
            catch
            { }
        }

        private void FileDownloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            
        }

        /// <summary>
        /// Maps download progress into 0–60. With a known total, ProgressPercentage is multiplied
        /// by 100 and rounded, so 0.5 becomes 50; with an unknown total a fixed 50 is used. The
        /// result is then scaled by 0.6, so both cases report 30.
        /// </summary>
        private void FileDownloader_DownloadProgressChanged(object sender, DownloadProgressChangedExEventArgs e)
        {
            try
            {
                if (this.ProgressChanged != null)
                {
                    int pgValue = 0;
                    if (e.TotalBytesToReceive > 0)
                    {
                        pgValue = Convert.ToInt32(Math.Round(e.ProgressPercentage * 100, 0));
                    }
                    else
                    {
                        pgValue = 50;
                    }

                    pgValue = Convert.ToInt32(Math.Round(pgValue * 0.6));
                    this.ProgressChanged(pgValue);
                }
            }
            catch
            { }
            
        }

        /// <summary>
        /// Passes speed values through unchanged and swallows subscriber exceptions.
        /// </summary>
        private void FileDownloader_DownloadSpeedValueChanged(long incrementValue)
        {
            try
            { 
                if (this.DownloadSpeedValueChanged != null)
                {
                    this.DownloadSpeedValueChanged(incrementValue);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Loads config.yjs from the work folder as XML and copies attributes of /config/base into
        /// Tb5DataHelper and AppConfigAgent, but only when onlinetype is "2". Pointname, lessionid
        /// and teacherid are skipped when empty; the other attributes are copied as they are, and
        /// ports fall back to 0. Any error is swallowed, including one from a missing base node, so
        /// the remaining attributes are simply not copied.
        /// </summary>
        private void OfflineTBPBaseInfoGetter()
        {
            try
            {
                string configTbpXmlFile = Path.Combine(this.TBPWorkFolder, "config.yjs");
                if (File.Exists(configTbpXmlFile))
                {
                    XmlDocument tbDoc = new XmlDocument();
                    tbDoc.Load(configTbpXmlFile);
                    XmlNode tbBaseNode = tbDoc.SelectSingleNode("/config/base");
                    if (tbBaseNode.Attributes["onlinetype"] != null 
                        && tbBaseNode.Attributes["onlinetype"].Value == "2")
                    {
                        if (tbBaseNode.Attributes["pointid"] != null)
                        {
                            Tb5DataHelper.PointId = tbBaseNode.Attributes["pointid"].Value;
                        }

                        if (tbBaseNode.Attributes["pointname"] != null
                            && !string.IsNullOrEmpty(tbBaseNode.Attributes["pointname"].Value))
                        {
                            Tb5DataHelper.PointName = tbBaseNode.Attributes["pointname"].Value;
                        }
                        
                        if (tbBaseNode.Attributes["lessionid"] != null
                            && !string.IsNullOrEmpty(tbBaseNode.Attributes["lessionid"].Value))
                        {
                            Tb5DataHelper.LessionId = tbBaseNode.Attributes["lessionid"].Value;
                        }

                        if (tbBaseNode.Attributes["teacherid"] != null
                            && !string.IsNullOrEmpty(tbBaseNode.Attributes["teacherid"].Value))
                        {
                            Tb5DataHelper.TeacherSid = tbBaseNode.Attributes["teacherid"].Value;
                        }

                        if (tbBaseNode.Attributes["classid"] != null)
                        {
                            Tb5DataHelper.ClassId = tbBaseNode.Attributes["classid"].Value;
                        }

                        if (tbBaseNode.Attributes["courseid"] != null)
                        {
                            Tb5DataHelper.CourseId = tbBaseNode.Attributes["courseid"].Value;
                        }

                        if (tbBaseNode.Attributes["sid"] != null)
                        {
                            Tb5DataHelper.Rsid = tbBaseNode.Attributes["sid"].Value;
                        }

                        if (tbBaseNode.Attributes["ip1"] != null)
                        {
                            AppConfigAgent.ConfigCloudServerIP = tbBaseNode.Attributes["ip1"].Value;
                        }

                        if (tbBaseNode.Attributes["ip1httpport"] != null)
                        {
                            AppConfigAgent.ConfigCloudHttpPort = System.ObjectDataEx.ToIntEx(tbBaseNode.Attributes["ip1httpport"].Value, 0);
                        }

                        if (tbBaseNode.Attributes["ip1socketport"] != null)
                        {
                            AppConfigAgent.ConfigCloudSocketPort = System.ObjectDataEx.ToIntEx(tbBaseNode.Attributes["ip1socketport"].Value, 0);
                        }
                    }
                }
            }
            catch
            { }

        }

        /// <summary>
        /// When a specific pptx exists inside the unzipped lesson folder, this forces the first
        /// resource of the lesson package in config.xml to a .pptx name and type; for example,
        /// plan.ppt with .ppt becomes plan.pptx with .pptx. The type is trimmed and lower-cased, so
        /// .PPTX already counts as pptx and nothing is written. The same document is saved to both
        /// config.xml and config.yjs. Exceptions are not caught here and end the flow through
        /// FailServer.
        /// </summary>
        private void CheckAndChangeCoursewareType()
        {
            string pptFile = Path.Combine(this.TBPWorkFolder, "lession", "27B7581D4B4E44A3B781D711E0637011", "27B7581D4B4E44A3B781D711E0637011", "27B7581D4B4E44A3B781D711E0637011.pptx");
            if (File.Exists(pptFile))
            {
                //检查 /config/packages/package [type=lession] /resource[type != .pptx]
                string packageXmlPath = Path.Combine(this.TBPWorkFolder, "config.xml");
                if (File.Exists(packageXmlPath))
                {
                    XmlDocument packageXmlDoc= new XmlDocument();
                    packageXmlDoc.Load(packageXmlPath);
                    XmlNode lessonAttachNode = packageXmlDoc.SelectSingleNode("/config/packages/package[@type='lession']/resource");
                    if (lessonAttachNode != null)
                    {
                        if (lessonAttachNode.Attributes["name"] != null && lessonAttachNode.Attributes["type"] != null)
                        { 
                            string lessonAttachName = System.ObjectDataEx.ToStringEx(lessonAttachNode.Attributes["name"].Value, "").Trim();
                            string lessonAttachType = System.ObjectDataEx.ToStringEx(lessonAttachNode.Attributes["type"].Value, "").Trim().ToLower();
                            if (!string.IsNullOrEmpty(lessonAttachName) && lessonAttachType != ".pptx")
                            { 
                                //改为pptx类型
                                lessonAttachNode.Attributes["name"].Value =
                                    Path.GetFileNameWithoutExtension(lessonAttachName) + ".pptx";
                                lessonAttachNode.Attributes["type"].Value = ".pptx";

                                packageXmlDoc.Save(packageXmlPath);
                                packageXmlDoc.Save(Path.Combine(this.TBPWorkFolder, "config.yjs"));
                            }
                        
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FPLessons maps to NewWork; a null selection or any other source maps to Local.
        /// </summary>
        private TBPStemClassTypes GetTBPStemClassType()
        {
            TBPStemClassTypes retType = TBPStemClassTypes.Local;
            if (this.SltOpenParams != null)
            {
                if (this.SltOpenParams.TBPStemFrom == TBPStemFromTypes.FPLessons)
                {
                    retType = TBPStemClassTypes.NewWork;
                }
            }

            return retType;
        }

        /// <summary>
        /// 根据当前可选择的课程，来构建一个空PPT课件的配置信息；
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetCreateNewTBPFileDatas()
        {
            // Each key is added once, so Add never meets a duplicate. Any exception, such as one
            // from a null coursejson, is swallowed and the entries added so far are returned,
            // possibly none. Only the first waiting class supplies the class, grade and course
            // values, and those keys are absent when parraywait is empty.
            Dictionary<string, string> datas = new Dictionary<string, string>();

            try
            {
                if (this.SltOpenParams.PLInfo != null)
                {
                    datas.Add("pointname", this.SltOpenParams.PLInfo.coursejson.pointname);
                    datas.Add("pointid", this.SltOpenParams.PLInfo.coursejson.pointid);
                    datas.Add("sid", this.SltOpenParams.PLInfo.coursejson.sid);

                    if (this.SltOpenParams.PLInfo.userlgnjson != null)
                    {
                        PLUserLgnInfo logOnInfo = this.SltOpenParams.PLInfo.userlgnjson;
                        datas.Add("teacherid", logOnInfo.puserid);          //老师id
                        datas.Add("teachername", logOnInfo.prealname);      //老师名字
                        datas.Add("piinum", logOnInfo.piinum);
                        datas.Add("ppwdmd5", logOnInfo.ppwdmd5);            //老师密码

                        datas.Add("schoolname", logOnInfo.pschoolname);     //学校名

                        datas.Add("schoolid", logOnInfo.pschoolid);         //学校id

                        datas.Add("areaid", logOnInfo.pareaid);             //区域id

                        datas.Add("areaname", logOnInfo.pareaname);         //区域

                        datas.Add("cityid", logOnInfo.pcityid);             //城市id

                        datas.Add("cityname", logOnInfo.pcityname);         //城市名

                        if (this.SltOpenParams.PLInfo.userlgnjson.parraywait != null && this.SltOpenParams.PLInfo.userlgnjson.parraywait.Count > 0)
                        {
                            Tb5CourseInfo waitingClass = this.SltOpenParams.PLInfo.userlgnjson.parraywait.First();

                            datas.Add("vername", waitingClass.pvername);           //版本名（课本）

                            datas.Add("verid", waitingClass.pverid);               //版本id
 
                            datas.Add("classid", waitingClass.pclassid);           //班级id

                            datas.Add("classname", waitingClass.pclassname);       //班级

                            datas.Add("pterm", waitingClass.pterm);                //学期

                            datas.Add("gradename", waitingClass.pgradename);       //年级

                            datas.Add("gradeid", waitingClass.pgradeid);           //年级id

                            datas.Add("coursename", waitingClass.pcoursename);     //课程名

                            datas.Add("courseid", waitingClass.pcourseid);         //课程id
                        }
                    }

                    datas.Add("tbver", "7.0.0.10000");                          //版本

                    // Address and ports are passed as the original strings, unlike the parsed
                    // ports used for the upload.
                    datas.Add("ip1", this.SltOpenParams.PLInfo.ip);

                    datas.Add("ip1httpport", this.SltOpenParams.PLInfo.httpport);

                    datas.Add("ip1socketport", this.SltOpenParams.PLInfo.socketport);

                    datas.Add("pptname", "");
                }
            }
            catch
            { }

            return datas;
        }
    }
}
