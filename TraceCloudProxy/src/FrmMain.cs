/*
 * Keeps a lesson list and a service-status label in step with lesson directories and an upload
 * worker. On load it makes sure the data root exists and starts watching it for a settings change.
 * It then lists lessons already uploaded, re-queues half-done ones, and starts a background loop.
 * The loop checks the service once and then polls every second for new lessons. Queued lessons go
 * into Config.Instance.LessionDataDir, and executingSync is set to wake the worker. The worker's
 * OnProgressUpdating event later flips a row to uploaded, matched by the lesson ID stored in the
 * row's Tag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.CloudProxy;
using System.IO;
using System.Configuration;
using TRACEBoard.Logger;
using TraceBoard.Models.Activities;
using System.Threading.Tasks;
using System.Threading;
using TRACEboard_CloudProxy.Forms;

namespace TRACEboard_CloudProxy
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Parameterless start: Config.Instance.ShowForm alone decides whether the window is shown.
        /// </summary>
        public FrmMain()
        {
            InitializeComponent();
            // Zero opacity and no taskbar entry together hide the window, even if Windows briefly
            // shows it on startup.
            if (!Config.Instance.ShowForm)
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.ShowInTaskbar = false;
                this.WindowState = FormWindowState.Minimized;
                this.Visible = false;
                this.Opacity = 0;
            }
        }

        /// <summary>
        /// Start with arguments: args[0] is read as a bool and overrides the defaults; with no
        /// arguments the designer defaults stay.
        /// </summary>
        public FrmMain(string[] args)
        {
            InitializeComponent();
            if (args.Length >= 1)
            {
                bool result = false;
                // An unparsable value such as "yes" leaves result false, so the window is hidden
                // just as for "false".
                Boolean.TryParse(args[0], out result);
                if (!result)
                {
                    this.FormBorderStyle = FormBorderStyle.None;
                    this.WindowState = FormWindowState.Minimized;
                }
                this.ShowInTaskbar = result;
                this.Visible = result;
            }
        }

        /// <summary>
        /// Order matters: the folder is created first, then the watcher is made on it, then saved
        /// lessons are listed. The polling loop starts next, and the progress handler is subscribed
        /// before ProcessCloudData so no update is missed.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            //初始化文件夹
            if (!Directory.Exists(Config.Instance.CachRootDir))
            {
                // FileSystemWatcher.Path throws for a directory that does not exist, so the folder
                // must exist before CreateWatcher.
                Directory.CreateDirectory(Config.Instance.CachRootDir);
            }
            this.CreateWatcher();    //创建文件监视
            LoadData();     //加载之前的数据
            //开启异步任务执行
            Task.Factory.StartNew(() =>
            {
                // The status check runs once, before the endless ReadingData loop takes over this
                // task's thread.
                CheckConnectStatus();
                ReadingData();
            });
            //开启消息池操作
            ClassroomFacade.Instance.Cloud.OnProgressUpdating += _messagePool_OnProgressUpdating;
            ClassroomFacade.Instance.Cloud.ProcessCloudData();
            // Appends the configured hours to the designer title, for example "…
            // 工作时间段：08:00-17:00".
            this.Text = this.Text += string.Format("     工作时间段：{0}-{1}", Config.Instance.WorkStartTime, Config.Instance.WorkEndTime);
        }
       
        //加载之前的记录
        private void LoadData()
        {
            // Rebuilds the list from lesson directories that start with "D-" under CachRootDir. A
            // lesson with the LessionFileC marker is shown as uploaded. A lesson with the
            // LessionFileP marker is queued again and shown as in progress.
            var cachRootDir = Config.Instance.CachRootDir;
            if (Directory.Exists(cachRootDir))
            {
                //枚举所以已上传的课堂
                var lessionDirs = Directory.EnumerateDirectories(cachRootDir, "D-*", SearchOption.TopDirectoryOnly);
                foreach (var item in lessionDirs)
                {
                    //已上传的课堂
                    string completefile = Path.Combine(item, Config.Instance.LessionFileC);
                    // The marker file holds one ';'-separated line. For example,
                    // "123;Math;Grade3;08:00" gives ID "123" and name "MathGrade3".
                    if (File.Exists(completefile))
                    {
                        string info = Config.Instance.ReadLessionInfo(completefile);
                        var arrlines = info.Split(';');
                        // Lines with fewer than four fields are skipped, so arrlines[3] is never
                        // out of range.
                        if (arrlines.Length < 4)
                            continue;
                        var lessionId = arrlines[0];
                        var lessionName = arrlines[1]+arrlines[2];
                        var startTime = arrlines[3];
                        AddItem(lessionName, lessionId, "complete");
                    }
                    //预处理的目录
                    string processfile = Path.Combine(item, Config.Instance.LessionFileP);
                    // A directory can have both markers; it is then listed twice, once per status.
                    if (File.Exists(processfile))
                    {
                        string info = Config.Instance.ReadLessionInfo(processfile);
                        var arrlines = info.Split(';');
                        if (arrlines.Length >= 4)
                        {
                            var lessionId = arrlines[0];
                            var lessionName = arrlines[1] + arrlines[2];
                            var startTime = arrlines[3];
                            // LessionDir is the directory path, so the worker reads the lesson
                            // files from there. OSData comes from the OSInfoFile in the same
                            // directory.
                            Config.Instance.LessionDataDir.Enqueue(new LessionData()
                            {
                                LessionID = lessionId,
                                LessionName = lessionName,
                                LessionDir = item,
                                OSData = Config.Instance.ReadOSData(Path.Combine(item, Config.Instance.OSInfoFile))
                            });
                            //告诉工作线程来处理数据
                            ClassroomFacade.Instance.Cloud.executingSync.Set();
                            AddItem(lessionName, lessionId, "process");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from background threads. The network check runs before Invoke, so the UI thread
        /// is not blocked while the service is probed; only the label update is sent to it.
        /// </summary>
        private void CheckConnectStatus()
        {
            bool onlineState = ClassroomFacade.Instance.Cloud.IsCloudAvailable();
            this.Invoke(new MethodInvoker(() =>
            {
                this.tsLblStatus.ForeColor = Color.Blue;
                this.tsLblStatus.Text = "服务状态检测中...";
                if (onlineState)
                {
                    this.tsLblStatus.ForeColor = Color.Green;
                    this.tsLblStatus.Text = "服务正常工作中";
                }
                else
                {
                    this.tsLblStatus.ForeColor = Color.Red;
                    this.tsLblStatus.Text = "服务工作异常,请检查IP或端口是否设置正确";
                }
            }));
        }

        #region 读取课堂目录
        /// <summary>
        /// Endless polling loop on a pool thread. Inside work hours it queues every lesson
        /// directory that has the LessionFileW marker.
        /// </summary>
        private void ReadingData()
        {
            while (true)
            {
                //工作时段判断
                if (DateTime.Now >= DateTime.Parse(Config.Instance.WorkStartTime)
                      && DateTime.Now <= DateTime.Parse(Config.Instance.WorkEndTime)
                      || (Config.Instance.WorkStartTime == "00:00" && Config.Instance.WorkEndTime == "00:00"))
                {
                    // && binds tighter than ||, so the test is "within start–end, or both are
                    // 00:00". With 08:00–17:00, 12:30 passes and 18:00 does not. DateTime.Parse
                    // puts each time on today's date, so a window that crosses midnight never
                    // matches. "00:00"–"00:00" means any time of day.
                    var cachRootDir = Config.Instance.CachRootDir;
                    if (Directory.Exists(cachRootDir))
                    {
                        //枚举所有课堂目录
                        var lessionDirs = Directory.EnumerateDirectories(cachRootDir, "D-*", SearchOption.TopDirectoryOnly);
                        foreach (var item in lessionDirs)
                        {
                            //预处理的目录
                            string processfile = Path.Combine(item, Config.Instance.LessionFileW);
                            // Only directories whose LessionFileW marker is still present are
                            // picked up on a given pass.
                            if (File.Exists(processfile))
                            {
                                string info = Config.Instance.ReadLessionInfo(processfile);
                                var arrlines = info.Split(';');
                                if (arrlines.Length >= 4)
                                {
                                    var lessionId = arrlines[0];
                                    var lessionName = arrlines[1] + arrlines[2];
                                    var startTime = arrlines[3];

                                    try
                                    {
                                        // Renaming the marker to "P-" plus LessionFile removes the
                                        // LessionFileW file, so the next pass skips this
                                        // directory. If that name already exists, the W marker is
                                        // deleted instead. Move and Delete errors are logged, and
                                        // the lesson is left for a later pass.
                                        string rename = Path.Combine(item, string.Format("P-{0}", Config.Instance.LessionFile));
                                        if (!File.Exists(rename))
                                        {
                                            File.Move(processfile, Path.Combine(item, string.Format("P-{0}", Config.Instance.LessionFile)));
                                        }
                                        else
                                        {
                                            File.Delete(processfile);
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Instance.Error(ex.Message);
                                        continue;
                                    }
                                    Config.Instance.LessionDataDir.Enqueue(new LessionData()
                                    {
                                        LessionID = lessionId,
                                        LessionName = lessionName,
                                        LessionDir = item,
                                        OSData = Config.Instance.ReadOSData(Path.Combine(item, Config.Instance.OSInfoFile))
                                    });
                                    //告诉工作线程来处理数据
                                    ClassroomFacade.Instance.Cloud.executingSync.Set();
                                    AddItem(lessionName, lessionId, "process");
                                }
                            }
                        }
                    }
                }
                // One-second poll interval; it also runs outside work hours, when the loop only
                // sleeps.
                Thread.Sleep(1000);
            }

        }
        #endregion

        /// <summary>
        /// Adds one row through Invoke, so it can be called from the UI thread or the polling
        /// thread. Columns are name, lesson ID, then status text. Any status other than "complete"
        /// or "process" leaves the status cell empty.
        /// </summary>
        private void AddItem(string name, string lessionid, string status)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                ListViewItem item = new ListViewItem();
                item.Text = name;
                item.SubItems.Add(lessionid);
                if (status == "complete")
                {
                    item.SubItems.Add("上传完成");
                }
                else if (status == "process")
                {
                    item.SubItems.Add("处理中");
                }
                else
                {
                    item.SubItems.Add("");
                }

                // The Tag holds the lesson ID so _messagePool_OnProgressUpdating can find the row
                // later.
                item.Tag = lessionid;
                lsvLessionInfo.Items.Add(item);
            }));
        }

        private void tsmRootDir_Click(object sender, EventArgs e)
        {
            FrmSetRootDir frmSetDir = new FrmSetRootDir();
            frmSetDir.ShowDialog();
        }

        /// <summary>
        /// The connection is checked again only when the dialog closes with OK. Cancel leaves the
        /// label as it was.
        /// </summary>
        private void tsmSetCloud_Click(object sender, EventArgs e)
        {
            var frm = new FrmSetCloud();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                //连接测试
                Task.Factory.StartNew(() =>
                {
                    CheckConnectStatus();
                });
            }
        }

        /// <summary>
        /// Raised by the cloud worker, so the UI change goes through Invoke. Every row whose Tag
        /// equals e.LessionID is marked uploaded. A lesson listed more than once has all its rows
        /// updated. SubItems[2] is the status column added third in AddItem.
        /// </summary>
        private void _messagePool_OnProgressUpdating(object sender, EventProgressDataArg e)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                foreach (ListViewItem item in lsvLessionInfo.Items)
                {
                    if (item.Tag.ToString() == e.LessionID)
                    {
                        item.SubItems[2].Text = "上传完成";
                    }
                }
            }));
        }

        /// <summary>
        /// 工作时间段设置
        /// </summary>
        private void tsmWorkTime_Click(object sender, EventArgs e)
        {
            FrmSetUploadTime frmWorktime = new FrmSetUploadTime();
            frmWorktime.ShowDialog();
        }

        /// <summary>
        /// Watches only *.txt files directly in the data root (not subfolders) and reacts only to
        /// Changed events. The watcher is kept in a field so that it lives as long as the form.
        /// </summary>
        private FileSystemWatcher watcher;

        public void CreateWatcher()
        {
            watcher = new FileSystemWatcher();

            //只监视txt文件
            watcher.Filter = "*.txt";

            //监视路径
            watcher.Path = Config.Instance.CachRootDir;

            //绑定changed事件
            watcher.Changed += new FileSystemEventHandler(watcher_FileCreated);

            //将watcher的EnableRaisingEvents属性值设为true，才可以引发Changed事件
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Only a change to updatecloudsetting.txt reloads the
        /// configuration and starts a new status check.
        /// </summary>
        void watcher_FileCreated(object sender, System.IO.FileSystemEventArgs e)
        {
            if(e.Name == "updatecloudsetting.txt")
            {
                if(e.ChangeType == WatcherChangeTypes.Changed)
                { 
                    //重的配置使数据生效
                    TraceBoard.Models.CloudProxy.Config.Instance.ReloadConfig();
                    //连接异步测试
                    Task.Factory.StartNew(() =>
                    {
                        CheckConnectStatus();
                    });
                }
            }
         
        }

        /// <summary>
        /// Shows Application.ProductVersion in an information box.
        /// </summary>
        private void 关于ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string version = "版本号：" + Application.ProductVersion;
            MessageBox.Show(version, "程序版本", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
     
    }
}
