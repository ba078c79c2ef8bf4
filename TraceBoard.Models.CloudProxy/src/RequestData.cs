namespace TraceBoard.Models.CloudProxy
{
    /// <summary>
    /// 云端请求共用的固定值
    /// </summary>
    public static class RequestData
    {
        /// <summary>
        /// 请求标记 rkey
        /// </summary>
        public const string KEY = "traceboard";

        /// <summary>
        /// 上传缓存以此端口号命名其目录
        /// </summary>
        public const int SERVER_PORT = 7072;

        /// <summary>
        /// 访问云端文件时的客户端标识
        /// </summary>
        public const string USERAGENT = "TraceBoard";
    }
}
