/*
 * Connection details that User inherits: original and current connection ids and the login IP.
 */
namespace TraceBoard.Models.Data
{
    public class Session
    {
        /// <summary>
        /// 学生登录使用的编码码
        /// </summary>
        public long OrignalConnectionId { get; set; }

        public long ConnectionId { get; set; }
        /// <summary>
        /// 用户登陆IP
        /// </summary>
        public string IpAddress { get; set; }
    }
}
