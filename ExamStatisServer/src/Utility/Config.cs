/*
 * Lazily builds one shared settings object on first access, taking the data directory from the
 * current web request and the port from application settings; the course and paper ids stay null
 * until callers set them.
 */
namespace ExamStatisServer.Utility
{
    /// <summary>
    /// 服务器核心的配置文件，为单实例对象
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 单实例化初始化对象  
        /// </summary>
        private static Config _instance = null;
        private static readonly object _instanceLock = new object();
        public static Config Instance
        {
            get 
            {
                // The first read creates the instance, so it must happen while an HTTP request is
                // being handled.
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new Config();
                    }
                    return Config._instance; 
                }
            }
        }

        public string CurrentLessionId { get; set; }
        public string CurrentPaperId { get; set; }
        private string _serverPort;

        public string ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }
        private string _dataDir;
        public string DataDir
        {
            get
            {
                return _dataDir;
            }
            set
            {
                _dataDir = value;
            }
        }
        /// <summary>
        /// 初始化配置文件
        /// </summary>
        private Config()
        {
            // Maps the site root "/" to its physical folder.
            _dataDir = System.Web.HttpContext.Current.Request.MapPath("/");
            // Null when the settings have no "port" key.
            _serverPort = System.Configuration.ConfigurationManager.AppSettings["port"];
        }
    }
}
