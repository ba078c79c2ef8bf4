/*
 * Hidden tray form that runs the class server for the whole process. On load it checks the licence,
 * frees TCP port 10001, then builds and starts the JApplication. Next it creates the plugins, which read that
 * application's configuration, and registers itself with ClassroomFacade as the main UI and as the
 * IServiceHost that plugins use for tray menu items and balloon messages. It then launches the
 * collection helper, optionally the exam statistics web server on port 10020, logs screen and
 * browser data, and runs the updater on a worker task. Exit works back through this: exam monitor,
 * other main window, application, form, then the helper processes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using TraceBoard.Core;
using TraceBoard.Core.Objects;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Objects;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using TraceBoard.Models.License;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
namespace TraceBoard.TraceServer
{
    /// <summary>
    /// 启动窗体
    /// </summary>
    public class StartForm : Form, IServiceHost
    {
        private const string const_tracetools_name = "TRACETools.exe";
        /// <summary>
        /// Owns the tray icon and its context menu, since both are created with this container;
        /// Dispose releases them through it.
        /// </summary>
        IContainer components;
        private System.Windows.Forms.NotifyIcon TraceClassNotify;
        private System.Windows.Forms.ContextMenuStrip cms_Notify;
        private System.Windows.Forms.ToolStripMenuItem tsmi_Exit;
        /// <summary>
        /// Set in StartForm_Load and still null if its construction throws, which is why
        /// CloseService checks it before closing.
        /// </summary>
        private JApplication _app;
        /// <summary>
        /// Built only after _app has been started, because the TracePlugins constructor reads the
        /// configuration of JApplication.Current.
        /// </summary>
        private TracePlugins _plugins;
        private System.Windows.Forms.ToolStripMenuItem menuAbout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuBeginClass;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem ts_checkupdate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose, not from a
            // finalizer; the base form then frees its own handle.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The texts set here are overwritten with localized strings in StartForm_Load, and the PPT
        /// class entry and its separator start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartForm));
            this.TraceClassNotify = new System.Windows.Forms.NotifyIcon(this.components);
            this.cms_Notify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuBeginClass = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmi_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ts_checkupdate = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_Notify.SuspendLayout();
            this.SuspendLayout();
            // 
            // TraceClassNotify
            // 
            this.TraceClassNotify.BalloonTipText = "智动课堂";
            this.TraceClassNotify.ContextMenuStrip = this.cms_Notify;
            this.TraceClassNotify.Icon = ((System.Drawing.Icon)(resources.GetObject("TraceClassNotify.Icon")));
            this.TraceClassNotify.Visible = true;
            // 
            // cms_Notify
            // 
            this.cms_Notify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuBeginClass,
            this.toolStripSeparator2,
            this.ts_checkupdate,
            this.toolStripSeparator3,
            this.menuAbout,
            this.toolStripSeparator1,
            this.tsmi_Exit});
            this.cms_Notify.Name = "cms_Notify";
            this.cms_Notify.Size = new System.Drawing.Size(153, 132);
            // 
            // menuBeginClass
            // 
            this.menuBeginClass.Name = "menuBeginClass";
            this.menuBeginClass.Size = new System.Drawing.Size(152, 22);
            this.menuBeginClass.Text = "PPT上课";
            this.menuBeginClass.Visible = false;
            this.menuBeginClass.Click += new System.EventHandler(this.menuBeginClass_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // menuAbout
            // 
            this.menuAbout.Name = "menuAbout";
            this.menuAbout.Size = new System.Drawing.Size(152, 22);
            this.menuAbout.Text = "关于";
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmi_Exit
            // 
            this.tsmi_Exit.Name = "tsmi_Exit";
            this.tsmi_Exit.Size = new System.Drawing.Size(152, 22);
            this.tsmi_Exit.Text = "退出";
            this.tsmi_Exit.Click += new System.EventHandler(this.tsmi_Exit_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(149, 6);
            // 
            // ts_checkupdate
            // 
            this.ts_checkupdate.Image = global::TraceBoard.TraceServer.Properties.Resources.update8;
            this.ts_checkupdate.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ts_checkupdate.Name = "ts_checkupdate";
            this.ts_checkupdate.Size = new System.Drawing.Size(152, 22);
            this.ts_checkupdate.Text = "检查更新";
            this.ts_checkupdate.Click += new System.EventHandler(this.ts_checkupdate_Click);
            // 
            // StartForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartForm";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.StartForm_Load);
            this.cms_Notify.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public StartForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Together with zero opacity and no taskbar entry from InitializeComponent, this
            // leaves the tray icon as the only visible part of the form.
            this.WindowState = FormWindowState.Minimized;
            this.Visible = false;
        }

        private void tsmi_Exit_Click(object sender, EventArgs e)
        {
            try
            {
                // Confirmation is asked only while a class is running; answering No returns before
                // anything is closed.
                if (ClassConfig.Instance.ClassInProcessing)
                {
                    if (MessageBox.Show("退出程序后需要重新上课，请确认是否退出?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }

                // Shutdown order is exam monitor preview, then the separate main window process,
                // then the service and helper processes, and finally the message loop.
                IPreviewPage preview = ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationService, -1, false);
                if (preview != null)
                {
                    preview.Close(false);
                }
                CloseUniteWindow();
                CloseService();
                System.Windows.Forms.Application.Exit();
            }
            catch (Exception ex)
            {
                // Any failure during shutdown is logged and the application still exits, so a
                // failed step does not keep the tray process running.
                Logger.Instance.Error(ex.Message);
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// 关闭Service
        /// </summary>
        public void CloseService()
        {
            try
            {
                // Closes the application, then this form, then kills the proxy and web server
                // helpers; if any step throws, the remaining kills are skipped and the message
                // loop is ended instead.
                if (_app != null)
                {
                    _app.Close();
                }
                this.Close();
                KillCloudProxy();
                KillWebServer();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// 关闭WPF版本的主窗體-即另一個進程
        /// </summary>
        private void CloseUniteWindow()
        {
            try
            {
                Process[] processes = Process.GetProcessesByName("TraceBoard.MainWindow");
                foreach (Process item in processes)
                {
                    // CloseMainWindow only posts a close request to each matching process's main
                    // window; it neither waits for nor forces the process to end.
                    item.CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
                System.Windows.Forms.Application.Exit();
            }
        }

        public void ShowMessage(string message, System.Windows.Forms.ToolTipIcon icon)
        {
            // A timeout of 0 is passed, and the title comes from the same resource string used as
            // the balloon text.
            TraceClassNotify.ShowBalloonTip(0, ResourceCulture.Instance.GetString("tracetool_text_001"), message, icon);
        }

        #region IServiceHost ??
        public void RegistryMenu(ToolStripItem menu)
        {
            // Inserting at index 0 puts plugin items above the built-in entries, with the most
            // recently registered item on top.
            cms_Notify.Items.Insert(0, menu);
        }
        public void RemoveMenu(ToolStripItem menu)
        {
            cms_Notify.Items.Remove(menu);
        }
        #endregion    

        private void menuAbout_Click(object sender, EventArgs e)
        {
            AboutForm dlg = new AboutForm(this);
            dlg.ShowDialog();
        }
        private void AddConfigFile(string path)
        {
            // CreateDirectory does nothing when the folder already exists, so the route dialog is
            // given a path to routes.xml inside an existing directory.
            Directory.CreateDirectory(path);
            string target = Path.Combine(path, "routes.xml");
            AddRouteForm form = new AddRouteForm(target);
            form.ShowDialog();
        }
        private void StartForm_Load(object sender, EventArgs e)
        {
            #region 资源化
            // The update image is cleared here and restored only by StartUpdate when the registry
            // flags an update.
            TraceClassNotify.BalloonTipText = ResourceCulture.Instance.GetString("tracetool_text_001");
            menuAbout.Text = ResourceCulture.Instance.GetString("tracetool_text_005");
            tsmi_Exit.Text = ResourceCulture.Instance.GetString("tracetool_text_004");
            ts_checkupdate.Text = ResourceCulture.Instance.GetString("tracetool_text_060");
            ts_checkupdate.Image = null;
            #endregion
            try
            {
                // The licence first, whatever modules the config lists (JApplication checks only those).
                LicenseManager.Validate(typeof(TraceBoard.Models.ModuleExtentions.AuthenticationModule));
                // Runs before JApplication is created, so any process holding local port 10001 has
                // been killed by the time the server starts.
                CheckTcpServerPort();
                _app = new JApplication(Logger.Instance, ClassConfig.Instance.ClassDir, ClassConfig.Instance.ServerAddress);
                // Handlers are attached before Start so events raised during startup reach them.
                _app.JServer.OnDisconnected += new EventHandler<ServerConnectionEventArgs>(JServer_OnDisconnected);
                _app.OnStarted += new EventHandler(_app_OnStarted);
                _app.OnClosed += new EventHandler(_app_OnClosed);
                _app.Start();

                // Plugins come after Start because their constructor reads JApplication.Current's
                // configuration.
                _plugins = new TracePlugins(this);
                _plugins.Init();

                ClassroomFacade.Instance.SetMainUI(this);
                ClassroomFacade.Instance.UserStatus.StartUserStatusMonitor();
            }
            catch (System.ComponentModel.LicenseException)
            {
                // A license failure offers registration, then closes the form and returns, so none
                // of the helper processes below are launched and no update check runs.
                Logger.Instance.Error("license验证错误");
                MessageBox.Show(ResourceCulture.Instance.GetString("tracetool_message_002"), "license", MessageBoxButtons.OK, MessageBoxIcon.Error);
                new RegisterForm(this).ShowDialog();
                this.Close();
                return;
            }
            //检测资源管理器是否启动
            if (!IsToolAlive())
            {
                // When no TRACETools process is found only a balloon is shown; the tool's path is
                // checked for existence but the tool is never launched here.
                ShowMessage(ResourceCulture.Instance.GetString("tracetool_message_008"), System.Windows.Forms.ToolTipIcon.None);
                string dn = Path.Combine(ClassConfig.Instance.TraceToolsPath, const_tracetools_name);
                if (!System.IO.File.Exists(dn))
                {
                    ShowMessage(ResourceCulture.Instance.GetString("tracetool_message_008"), System.Windows.Forms.ToolTipIcon.None);
                }
            }
            //启动数据收集服务
            #region
            using (Process process = new Process())
            {
                string path = Path.Combine(Application.StartupPath, "TRACEBoard.ClassCollect.exe");
                if (File.Exists(path))
                {
                    process.StartInfo.FileName = path;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Arguments = string.Format(" \"{0}\" \"{1}\" \"{2}\" \"{3}\"", "智动课堂",
                        Assembly.GetExecutingAssembly().GetName().Version.ToString(), "", "");
                    process.Start();
                }
            }
            #endregion
            //启动考试统计数据分析播放器
            if (ClassConfig.Instance.IsNewTraceAnalysis)
            {
                //启动播放器前杀死进程
                KillWebServer();
                // KillWebServer, called just before, waits for every old instance to exit, so only
                // the new one is left running the site.
                using (System.Diagnostics.Process process = new System.Diagnostics.Process())
                {
                    string path = Path.Combine(Application.StartupPath, "WebDev.WebServer40.exe");
                    if (File.Exists(path))
                    {
                        process.StartInfo.FileName = path;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardInput = true;
                        process.StartInfo.RedirectStandardOutput = true;
                        process.StartInfo.RedirectStandardError = true;
                        process.StartInfo.CreateNoWindow = true;
                        string examStatisSitePath = Path.Combine(ClassConfig.Instance.ClassDir, "ExamStatisSite");
                        // With ClassDir C:\Class the arguments become /port:10020
                        // /path:"C:\Class\ExamStatisSite" /vpath:"/".
                        process.StartInfo.Arguments = string.Format(" /port:{0} /path:\"{1}\" /vpath:\"/\"", 10020, examStatisSitePath);
                        process.Start();
                    }
                }
            }
            // 打印屏幕属性
            Logger.Instance.Error("###########for system screen info(not error)###############");
            // Screen data is written at error level between marker lines, one entry per monitor
            // with its zero-based index, primary flag, device name and top-left corner.
            var index = 0;
            foreach (var sc in System.Windows.Forms.Screen.AllScreens)
            {
                Logger.Instance.Error("screen, index={0}, isprimary={1}, name={2}, X={3}, Y={4}", index, sc.Primary, sc.DeviceName, sc.Bounds.X, sc.Bounds.Y);
                index++;
            }
            Logger.Instance.Error("###########for system screen info(not error)###############");
            CheckBrowserVersion();
            // StartUpdate runs on a worker task because it blocks until the updater exits; Load
            // returns without waiting for it.
            Task.Factory.StartNew(() => {
                StartUpdate();
            });
        }
        /// <summary>
        /// 启动更新插件
        /// </summary>
        private void StartUpdate()
        {
            // Both versions start empty, so when neither registry value exists they compare equal
            // and no update mark is shown.
            string serverVersion = string.Empty;
            string LastVersion = string.Empty;
            string update_reg2 = @"Software\TraceClass\Version";
            // Opened read-only and kept open until the end of the method, where it is closed
            // together with the update key.
            RegistryKey key2 = Registry.CurrentUser.OpenSubKey(update_reg2, false);
            if (key2 != null)
            {
                if (key2.GetValue("TraceClassServer") != null)
                {
                    serverVersion = key2.GetValue("TraceClassServer").ToString();
                }
            }

            using (Process process = new Process())
            {
                string updater = Path.Combine(Application.StartupPath, "WelneZo.LiveUpdate.exe");
                if (File.Exists(updater))
                {
                    process.StartInfo.FileName = updater;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Arguments = "-nupnui -wprightbottom";
                    process.Start();
                    // Waiting here means the update key below is read only after the updater
                    // process has finished.
                    process.WaitForExit();
                }
            }

            //获取注册表版本信息
            string update_reg1 = @"Software\Really\TraceClassService\Update";
            {
                //获取提醒标识
                string RemindRedMark = string.Empty;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(update_reg1, false);
                if (key != null)
                {
                    if (key.GetValue("RemindRedMark") != null)
                    {
                        RemindRedMark = key.GetValue("RemindRedMark").ToString();
                    }

                    if (key.GetValue("LastVersion") != null)
                    {
                        LastVersion = key.GetValue("LastVersion").ToString();
                    }
                    //判断是否需要更新,服务端是否需要更新
                    if (!serverVersion.Trim().Equals(LastVersion) && RemindRedMark.Trim() == "1")
                    {
                        this.BeginInvoke(new MethodInvoker(delegate() { ts_checkupdate.Image = Properties.Resources.update8; }));
                    }
                }
                if (key2 != null)
                {
                    key2.Close();
                }
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        internal void LoadConfigServerIP()
        {
            //加载config配置文件
            string serviceip = ConfigurationManager.AppSettings["ServerAddress"];
            // The ServerAddress setting is applied only when it equals an IPv4 address of a local
            // adapter; otherwise ClassConfig keeps its current address, and a missing setting
            // matches nothing.
            List<string> lstAdapter = LoadAllNetAdapter();
            //可用网络适配器中含有配置文件中的IP地址
            if (lstAdapter.Contains(serviceip))
            {
                ClassConfig.Instance.ServerAddress = serviceip;
            }
        }

        #region 网络配置
        /// <summary>
        /// 获取所有网络适配器信息
        /// </summary>
        /// <returns></returns>
        private List<string> LoadAllNetAdapter()
        {
            // Only adapters that have a Connection key under the network registry path are
            // considered; for each, the last preferred IPv4 unicast address wins, so an adapter
            // adds at most one address and one without any adds nothing.
            List<string> lstAdapter = new List<string>();
            List<NetworkCard> networkCards = new List<NetworkCard>();
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            System.Data.DataTable dtAdapters = new DataTable();
            dtAdapters.Columns.Add("ip");
            dtAdapters.Columns.Add("desc");

            foreach (NetworkInterface adapter in networkInterfaces)
            {
                string path = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\"
                    + adapter.Id + @"\Connection";
                MachineIdentity.RegistryKey rKey = MachineIdentity.Registry.LocalMachine.OpenSubKey(path, false);
                if (rKey != null)
                {
                    NetworkCard card = new NetworkCard();
                    card.MacAddress = adapter.GetPhysicalAddress();

                    IPInterfaceProperties properties = adapter.GetIPProperties();
                    UnicastIPAddressInformationCollection ips = properties.UnicastAddresses;

                    foreach (UnicastIPAddressInformation ip in ips)
                    {
                        if ((MachineIdentity.UnicastAddressState.GetDuplicateAddressDetectionState(ip) == DuplicateAddressDetectionState.Preferred)
                          && (ip.Address.AddressFamily == AddressFamily.InterNetwork))
                        {
                            card.IpAddress = ip.Address.ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(card.IpAddress))
                    {
                        string description = rKey.GetValue("PnpInstanceID", "").ToString();
                        int mediaType = Convert.ToInt32(rKey.GetValue("MediaSubType", 0));
                        string name = rKey.GetValue("Name", "").ToString();
                        lstAdapter.Add(card.IpAddress);
                    }
                }
            }
            return lstAdapter;
        }
        #endregion

        /// <summary>
        /// 检查IE浏览器版本
        /// </summary>
        private void CheckBrowserVersion()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine;
                key = key.OpenSubKey(@"software\Microsoft\Internet Explorer", false);
                String strVersion = key == null ? string.Empty : Convert.ToString(key.GetValue("Version"));
                key?.Close();
                // For example, 11.0.9600.18000 splits into four parts and sets IEMainVersion to
                // 11, while a string of three or fewer parts, or non-numeric leading parts, leaves
                // it unchanged.
                string[] arrVersons = strVersion.Split('.');
                if (arrVersons.Count() > 3)
                {
                    int iMainVersion = 0;
                    int iSupermainVersion = 0;
                    int iAssistVersion = 0;
                    // The second and third parts must parse as well, although only the first is
                    // stored.
                    if (int.TryParse(arrVersons[0], out iMainVersion) && int.TryParse(arrVersons[1], out iSupermainVersion) &&
                        int.TryParse(arrVersons[2], out iAssistVersion))
                    {
                        ClassConfig.Instance.IEMainVersion = iMainVersion;
                    }
                }
                // It keeps just the major number, e.g. 6 for version 6.1.
                OperatingSystem os = Environment.OSVersion;

                ClassConfig.Instance.OSVersion = os.Version.Major;

            }
            catch (Exception exce)
            {
                Logger.Instance.Error("检查IE版本号发生错误,错误信息:" + exce.Message);
            }


        }

        //检查10001端口是否占用，如果占用则关闭其占用程序，防止录制回放数据不能保存
        private void CheckTcpServerPort()
        {
            try
            {
                System.Diagnostics.Process P = new System.Diagnostics.Process();
                P.StartInfo.FileName = "cmd.exe";
                P.StartInfo.UseShellExecute = false;
                P.StartInfo.RedirectStandardInput = true;
                P.StartInfo.RedirectStandardOutput = true;
                P.StartInfo.RedirectStandardError = true;
                P.StartInfo.CreateNoWindow = true;
                P.Start();
                // The netstat output is filtered through find in a hidden shell, and exit is sent
                // so the shell ends and ReadLine finally returns null.
                P.StandardInput.WriteLine("netstat -ano | find \"10001\"");
                P.StandardInput.WriteLine("exit");
                //这一句是重点，意思是遇到空格就用","来合并
                Regex reg = new Regex("\\s+", RegexOptions.Compiled);

                string cmdResult = null;
                while ((cmdResult = P.StandardOutput.ReadLine()) != null)
                {
                    //去掉空行和空格
                    cmdResult = cmdResult.Trim();

                    //筛选出TCP
                    if (cmdResult.StartsWith("TCP", StringComparison.OrdinalIgnoreCase))
                    {
                        cmdResult = reg.Replace(cmdResult, ",");
                        string[] cStrings = cmdResult.Split(',');
                        // Only a local address ending in :10001 triggers a kill; lines where 10001
                        // appears only in the remote address or the PID are skipped.
                        if (cStrings[1].EndsWith(":10001"))
                        {
                            //进程ID
                            int id = int.Parse(cStrings[4]);
                            //查找该id进程
                            Process process = Process.GetProcessById(id);
                            //名称
                            Logger.Instance.Error("占用10001端口的进程名称为:{0}", process.ProcessName);
                            //杀死进程
                            process.Kill();
                            Logger.Instance.Error("进程名称为{0}的应用占用10001端口,已经被kill掉!", process.ProcessName);
                            // A short pause after each kill gives the port time to be released
                            // before the next line is handled.
                            Thread.Sleep(100);
                        }
                    }
                }
                P.Close();
            }
            catch (Exception e)
            {

                // Any failure, such as a process that has already exited, is logged and startup
                // continues.
                Logger.Instance.Error("端口查找10001发生错误,错误信息:" + e.Message);

            }
        }


        void _app_OnClosed(object sender, EventArgs e)
        {
            Logger.Instance.Info("Application Closed");
        }

        void JServer_OnDisconnected(object sender, ServerConnectionEventArgs e)
        {
            // Logs out the user bound to the dropped connection's ID, keeping user state in step
            // with live connections.
            ClassroomFacade.Instance.UserManagement.LogOut(e.Connection.ConnectionId);
        }

        void SyncService_OnStarted(object sender, EventArgs e)
        {
        }

        void _app_OnStarted(object sender, EventArgs e)
        {
            // SetMainUI is also called in Load after Start; class data is deserialized only once
            // the application reports it has started.
            ClassroomFacade.Instance.SetMainUI(this);
            ClassroomFacade.Instance.ClassData.Deserialize();
            Logger.Instance.Info("Application Started");
        }
        void _app_OnStatusChanged(object sender, StatusEventArgs e)
        {
            ClassConfig.Instance.NetworkStatus = e.Status;
        }
        void _app_OnClientLevelChanged(object sender, ClientLevelEventArgs e)
        {
        }

        /// <summary>
        /// True when Common.FindProcess returns at least one process for the name TRACETools.
        /// </summary>
        private bool IsToolAlive()
        {
            var toolname = "TRACETools";
            List<Process> processes = Common.FindProcess(toolname);
            if (processes.Count == 0)
            {
                return false;
            }
            return true;
        }

        private bool IsTraceCloudProxyAlive()
        {
            var name = "TraceCloudProxy";
            List<Process> processes = Common.FindProcess(name);
            if (processes.Count == 0)
            {
                return false;
            }
            return true;
        }

        private void KillWebServer()
        {
            //启动播放器前杀死进程
            Process[] web_ps = ProcessTable.GetProcessesByName("WebDev.WebServer40");
            if (web_ps != null && web_ps.Length > 0)
            {
                foreach (var p in web_ps)
                {
                    // Each process is waited on after Kill so none is still running when this
                    // returns; an empty array does nothing.
                    p.Kill();
                    p.WaitForExit();
                }
            }
        }

        /// <summary>
        /// 杀死TraceCloudProxy.exe进程
        /// </summary>
        private void KillCloudProxy()
        {
            Process[] cloudProxyProcess = ProcessTable.GetProcessesByName("TraceCloudProxy");
            if (cloudProxyProcess != null && cloudProxyProcess.Length > 0)
            {
                foreach (var p in cloudProxyProcess)
                {
                    // Same kill-and-wait pattern as KillWebServer, so no proxy process remains
                    // when CloseService returns.
                    p.Kill();
                    p.WaitForExit();
                }
            }
        }

        private void menuBeginClass_Click(object sender, EventArgs e)
        {
            // The menu item that leads here starts hidden in InitializeComponent.
            PPTBeginClassForm dlg = new PPTBeginClassForm(this);
            dlg.ShowDialog();
        }

        private void ts_checkupdate_Click(object sender, EventArgs e)
        {
            //打开升级程序进行更新
            using (Process process = new Process())
            {
                string path = Path.Combine(Application.StartupPath, "WelneZo.LiveUpdate.exe");
                if (File.Exists(path))
                {
                    process.StartInfo.FileName = path;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Arguments = "-wprightbottom";
                    process.Start();
                    // The updater runs synchronously on the UI thread, so the tray menu does not
                    // respond until it exits.
                    process.WaitForExit();
                }
            }
            //获取注册表版本信息
            string update_reg1 = @"Software\Really\TraceClassService\Update";
            {
                //获取提醒标识
                RegistryKey key = Registry.CurrentUser.OpenSubKey(update_reg1, true);
                if (key != null)
                {
                    // Resetting RemindRedMark to 0 keeps StartUpdate from showing the update image
                    // until the value becomes 1 again; the image is cleared even when the key is
                    // missing.
                    key.SetValue("RemindRedMark", 0);
                }
                if (key != null)
                {
                    key.Close();
                }
                ts_checkupdate.Image = null;
            }
        }
    }
}
