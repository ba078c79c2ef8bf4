namespace WelneZo.TBPUploadLib.PLPackages
{
    /// <summary>
    /// 云端服务器连接参数
    /// </summary>
    public class ServerConnectParameters
    {
        /// <summary>
        /// 云端服务 IP地址
        /// </summary>
        public string ServerIp { get; set; }
        /// <summary>
        /// HTTP端口
        /// </summary>
        public int HttpPort { get; set; }
        /// <summary>
        /// Socket端口
        /// </summary>
        public int SocketPort { get; set; }
    }
}
