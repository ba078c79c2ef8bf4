using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TraceBoard.Core.Service;
using TraceBoard.Models.Enums;
using TraceBoard.Models.License;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 课堂服务的运行配置和当前课堂的共享状态。
    /// 配置项取自程序配置文件 appSettings 中与属性同名（或代码中所用）的键，缺省时用下面的默认值。
    /// </summary>
    public class ClassConfig
    {
        private static readonly ClassConfig _instance = new ClassConfig();

        public static ClassConfig Instance
        {
            get { return _instance; }
        }

        private ClassConfig()
        {
            ClassDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
            ServerAddress = GetLocalAddress();
            IsAllowWifi = GetSetting("is_allow_wifi", false);
            IsNewTraceAnalysis = GetSetting("IsNewTraceAnalysis", true);
            JavaInterfaceServer = GetSetting("JavaInterfaceServer", string.Empty);
            TraceToolsPath = GetSetting("TraceToolsPath", AppDomain.CurrentDomain.BaseDirectory);
            UserstatusMonitorEnabled = GetSetting("UserstatusMonitorEnabled", true);
            SendPingPeriodicallySecond = GetSetting("SendPingPeriodicallySecond", 5);
            OfflineDurationSecond = GetSetting("OfflineDurationSecond", 30);
            AutoUploadCloudData = GetSetting("AutoUploadCloudData", false);
            ReviewclassMaxCount = GetSetting("ReviewclassMaxCount", 10);
            UIStyle = UIStyle.Score;
            ScreenStudentDatas = new ScreenStudents();
            ClientVersions = LoadClientVersions();
        }

        #region 服务配置
        /// <summary>
        /// 课堂数据目录（%ProgramData%\TraceClass）
        /// </summary>
        public string ClassDir { get; set; }

        /// <summary>
        /// 本机课堂服务地址
        /// </summary>
        public string ServerAddress { get; set; }

        /// <summary>
        /// 学情统计站点地址（课堂服务以 /port:10020 启动该站点；设置 StatisticsLocalUrl 可另指）
        /// </summary>
        public string StatisticsLocalUrl
        {
            get { return GetSetting("StatisticsLocalUrl", string.Format("http://{0}:10020", ServerAddress)); }
        }

        /// <summary>
        /// 课堂数据目录对外的 http 地址
        /// </summary>
        public string ClassHttpServer
        {
            get { return GetSetting("ClassHttpServer", string.Format("http://{0}/", ServerAddress)); }
        }

        /// <summary>
        /// 是否启用新学情统计站点
        /// </summary>
        public bool IsNewTraceAnalysis { get; set; }

        /// <summary>
        /// 授权服务器地址
        /// </summary>
        public string JavaInterfaceServer { get; set; }

        /// <summary>
        /// 资源管理器（TRACETools.exe）所在目录
        /// </summary>
        public string TraceToolsPath { get; set; }

        /// <summary>
        /// 本机机器码
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// 本机网络环境
        /// </summary>
        public NetworkResult NetWorkResult { get; set; }

        /// <summary>
        /// 网络信号状态
        /// </summary>
        public NetworkStatus NetworkStatus { get; set; }

        /// <summary>
        /// 无线网络下是否允许学生登录
        /// </summary>
        public bool IsAllowWifi { get; set; }

        /// <summary>
        /// 免费版可登录的学生数
        /// </summary>
        public int FreeStuCount { get; set; }

        /// <summary>
        /// IE 主版本号
        /// </summary>
        public int IEMainVersion { get; set; }

        /// <summary>
        /// 操作系统主版本号
        /// </summary>
        public int OSVersion { get; set; }

        /// <summary>
        /// 无线路由列表
        /// </summary>
        public Routes RoutesList { get; set; }

        /// <summary>
        /// 各类客户端的最新版本（appSettings 键 ClientVersion.用户类型.平台，值为版本号）
        /// </summary>
        public List<ClientVersion> ClientVersions { get; set; }

        /// <summary>
        /// 是否监控学生在线状态
        /// </summary>
        public bool UserstatusMonitorEnabled { get; set; }

        /// <summary>
        /// 向学生端发送心跳的间隔（秒）
        /// </summary>
        public int SendPingPeriodicallySecond { get; set; }

        /// <summary>
        /// 多长时间（秒）没有心跳视为离线
        /// </summary>
        public int OfflineDurationSecond { get; set; }

        /// <summary>
        /// 双线课堂下课时是否自动上传课堂数据
        /// </summary>
        public bool AutoUploadCloudData { get; set; }

        /// <summary>
        /// 保留的回顾课堂数
        /// </summary>
        public int ReviewclassMaxCount { get; set; }

        /// <summary>
        /// 评分界面风格
        /// </summary>
        public UIStyle UIStyle { get; set; }
        #endregion

        #region 当前课堂
        /// <summary>
        /// 是否正在上课
        /// </summary>
        public bool ClassInProcessing { get; set; }

        public ClassMode ClassMode { get; set; }

        public string LessionID { get; set; }

        public string LessionCode { get; set; }

        public string ReviewClassLessionCode { get; set; }

        public string ClassDate { get; set; }

        public string ClassTime { get; set; }

        public bool IsPptClass { get; set; }

        public bool IsOffOnlineExport { get; set; }

        public bool TeaherIsLogin { get; set; }

        public string TeracherPhotoUrl { get; set; }

        /// <summary>
        /// 电子教案（WelneZo）窗口句柄
        /// </summary>
        public IntPtr WelneZoHandle { get; set; }

        /// <summary>
        /// 主窗口（TraceBoard.MainWindow）句柄
        /// </summary>
        public IntPtr TraceBoardMainWindowHandle { get; set; }

        /// <summary>
        /// PowerPoint 环境状态（小于 50 时用 PPT 预览，否则用注入流化预览）
        /// </summary>
        public int PPTEnvironmentStatus { get; set; }

        /// <summary>
        /// 各屏幕上正在显示的学生
        /// </summary>
        public ScreenStudents ScreenStudentDatas { get; set; }

        /// <summary>
        /// 回顾课堂目录
        /// </summary>
        public string HistoryClassDir { get; set; }

        /// <summary>
        /// 回顾课堂列表文件
        /// </summary>
        public string HistoryXml { get; set; }

        /// <summary>
        /// 上课时间等课堂属性文件
        /// </summary>
        public string HistoryConfig { get; set; }

        /// <summary>
        /// 初始化课程的回顾目录
        /// </summary>
        public void InitClassDir(string lessionID)
        {
            HistoryClassDir = Path.Combine(ClassDir, "history", lessionID);
            HistoryXml = Path.Combine(HistoryClassDir, "history.xml");
            HistoryConfig = Path.Combine(HistoryClassDir, "config.xml");
        }
        #endregion

        /// <summary>
        /// 屏幕上显示的学生
        /// </summary>
        public class ScreenStudent
        {
            public int ScreenIndex { get; set; }

            public string StudentId { get; set; }
        }

        public class ScreenStudents : List<ScreenStudent>
        {
            public bool HasScreenData(int screenIndex)
            {
                return this.Any(s => s.ScreenIndex == screenIndex);
            }

            public void RemoveScreenData(int screenIndex)
            {
                RemoveAll(s => s.ScreenIndex == screenIndex);
            }

            public List<ScreenStudent> DeepClone()
            {
                return this.Select(s => new ScreenStudent { ScreenIndex = s.ScreenIndex, StudentId = s.StudentId }).ToList();
            }
        }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public class ClientVersion
        {
            public UserType UserType { get; set; }

            public string Platform { get; set; }

            public string Version { get; set; }
        }

        private static List<ClientVersion> LoadClientVersions()
        {
            var versions = new List<ClientVersion>();
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                string[] parts = key.Split('.');
                UserType userType;
                if (parts.Length == 3 && parts[0] == "ClientVersion" && Enum.TryParse(parts[1], out userType))
                {
                    versions.Add(new ClientVersion { UserType = userType, Platform = parts[2].ToLower(), Version = ConfigurationManager.AppSettings[key] });
                }
            }
            return versions;
        }

        private static string GetLocalAddress()
        {
            try
            {
                var address = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                if (address != null)
                    return address.ToString();
            }
            catch (SocketException)
            {
            }
            return IPAddress.Loopback.ToString();
        }

        private static string GetSetting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static bool GetSetting(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        private static int GetSetting(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
