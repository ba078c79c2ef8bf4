using System;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 消息池中一条消息的执行结果
    /// </summary>
    public class CloudMessageEventArgs : EventArgs
    {
        public ICachedMessage Message { get; set; }

        /// <summary>
        /// 错误信息（成功时为空）
        /// </summary>
        public string Error { get; set; }

        public CloudErrorCode ErrorCode { get; set; }
    }
}
