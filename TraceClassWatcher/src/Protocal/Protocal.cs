using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;
namespace TraceBoard.Core.JProtocal
{
    public class JResponseMessage
    {
        static Int64 _messageId = 0;
        static object sync = new object();

        /// <summary>
        /// 产生唯一标识
        /// </summary>
        /// <returns></returns>
        public static Int64 NewMessageId()
        {
            return Interlocked.Increment(ref _messageId);
        }

        static JResponseMessage()
        {
            _messageId = DateTime.Now.Ticks;
        }

        /// <summary>
        /// 协议版本
        /// </summary>
        public string pver { get; set; }
        public int pret { get; set; } //返回值
        public int ppid { get; set; }
        public string pkey { get; set; }
        public Int64 pmsgid { get; set; }
        /// <summary>
        /// 错误码
        /// </summary>
        public int perrorcode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string perrormessage { get; set; }
        public presp presp { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
    public class presp
    {
        /// <summary>
        /// 业务错误码
        /// </summary>
        public int pbserrcode { get; set; }
        public string pbserrmsg { get; set; }
        public object pdata { get; set; }
    }
}
