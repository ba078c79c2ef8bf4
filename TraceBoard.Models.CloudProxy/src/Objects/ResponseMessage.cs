namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 响应报文指标
    /// </summary>
    public class ResponseMessage
    {
        /// <summary>
        /// 协议版本
        /// </summary>
        public string pver { get; set; }

        /// <summary>
        /// 返回值
        /// </summary>
        public int pret { get; set; }     // 必选  返回值
        
        /// <summary>
        /// 哈希值
        /// </summary>
        public int ppid { get; set; }               // 可选 哈希值  相同连接

        /// <summary>
        /// 加密密码
        /// </summary>
        public string pkey { get; set; }       // 必选 加密密钥  通过会话密钥加密

        /// <summary>
        /// 表示错误的代码
        /// </summary>
        public object perrorcode { get; set; }   // 可选 错误代码

        /// <summary>
        /// 表示错误的信息
        /// </summary>
        public string perrormessage { get; set; } //可选 错误信息

        /// <summary>
        /// 服务程序的应答，具体格式将依请求发/收双方的应用层协议而定
        /// </summary>
        public TraceBoard.Models.CloudProxy.Objects.presp presp { get; set; } //应答 
    }

    /// <summary>
    /// 服务程序的应答
    /// </summary>
    public class presp
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public int pbserrcode { get; set; }

        /// <summary>
        ///  错误信息
        /// </summary>
        public string pbserrmsg { get; set; }

        /// <summary>
        /// 作业及作业包信息
        /// </summary>
        public object pdata { get; set; }
    }
}
