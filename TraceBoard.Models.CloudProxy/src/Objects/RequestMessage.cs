using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class RequestMessage
    {
        /// <summary>
        /// 协议版本
        /// </summary>
        public string rpver { get; set; }
        /// <summary>
        /// 用户手机唯一码，对应硬件设备唯一码
        /// </summary>
        public string rsid { get; set; }
        /// <summary>
        /// 协议号,见“敲黑板协议”“协议类型表”
        /// </summary>
        public int rpid { get; set; }
        /// <summary>
        /// 请求标记，每次发送请求时递增，用于标记消息，返回消息中"返回目标id"字段对应该值。
        /// </summary>
        public string rkey { get; set; }
        /// <summary>
        /// 协议体填充内容
        /// </summary>
        public Object rparams { get; set; }
    }
}
