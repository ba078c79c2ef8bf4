using System;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 课程分享列表
    /// </summary>
    [Serializable]
    public class LessionTestInfo
    {
        /// <summary>
        /// 测试唯一标识
        /// </summary>
        public string ptestid { get; set; }

        /// <summary>
        /// 测试名称
        /// </summary>
        public string ptestname { get; set; }

    }

    /// <summary>
    /// 服务列表
    /// </summary>
    [Serializable]
    public class LessionServiceInfo
    {
        /// <summary>
        /// 服务ID
        /// </summary>
        public long serviceid { get; set; }

        /// <summary>
        /// 服务URL
        /// </summary>
        public string url { get; set; }
    }
}
