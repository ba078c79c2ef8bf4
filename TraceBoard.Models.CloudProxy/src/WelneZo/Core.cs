namespace WelneZo
{
    /// <summary>
    /// 注册表中云端设置的位置、名称与缺省值（AppConfigAgent 读写这些值）
    /// </summary>
    public static class Core
    {
        /// <summary>
        /// 设置所在的注册表键（完整路径）
        /// </summary>
        public const string FENMENOSERVER_REGISTRY_SUBKEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\WelneZo\TraceBoard";

        public const string PLATFORM_NO_REGISTRY_NAME = "PlatformNo";
        public const string PLATFORM_NAME_REGISTRY_NAME = "PlatformName";
        public const string INTERFACE_URL_NAME = "InterfaceUrl";
        public const string CLOUD_SERVER_IP_REGISTRY_NAME = "CloudServerIP";
        public const string CLOUD_HTTP_PORT_REGISTRY_NAME = "CloudHttpPort";
        public const string CLOUD_SOCKET_PORT_REGISTRY_NAME = "CloudSocketPort";
        public const string CLOUD_RES_DOWNLOAD_REGISTRY_NAME = "CloudResDownload";
        public const string CLOUD_RESOURCEBASEURL_REGISTRY_NAME = "CloudResourceBaseUrl";
        public const string CLOUD_CACHE_SERVER_IP_REGISTRY_NAME = "CacheServerIP";
        public const string CLOUD_CACHE_HTTP_PORT_REGISTRY_NAME = "CacheHttpPort";
        public const string CLOUD_CACHE_SOCKET_PORT_REGISTRY_NAME = "CacheSocketPort";
        public const string CLOUD_CACHE_ENBLE_REGISTRY_NAME = "CacheServerEnabled";

        /// <summary>
        /// 未设置时的学习中心：本机
        /// </summary>
        public const string DEFAULT_CLOUD_SERVER_IP = "127.0.0.1";
        public const string DEFAULT_CACHE_SERVER_IP = "127.0.0.1";
        public const string DEFAULT_PLATFORM_NAME = "学习中心";
        public const string DEFAULT_INTERFACE_URL = "http://127.0.0.1:7072/";
        public const string DEFAULT_CLOUD_RESOURCEBASEURL = "http://127.0.0.1:7072/";

        /// <summary>
        /// 配置文件中没有 cloundUrl、uploadurl、UpdateFLessTime 时使用的地址
        /// </summary>
        public const string DEFAULT_CLOUD_URL = "http://127.0.0.1:7072";
        public const string DEFAULT_UPLOAD_URL = "http://127.0.0.1:7072/";
        public const string DEFAULT_UPDATEFLESSTIME_URL = "http://127.0.0.1:7072";
        public const string DEFAULT_CACHE_SERVER_URL = "http://127.0.0.1:6062";
        public const string DEFAULT_CACHE_UPLOAD_URL = "http://127.0.0.1:6062/";
    }
}
