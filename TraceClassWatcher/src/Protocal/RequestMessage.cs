using System;

namespace TraceBoard.Core.JProtocal
{
    /// <summary>
    /// 请求消息
    /// </summary>
    public class JRequestMessage
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string rpver { get; set; }
        /// <summary>
        /// 服务ID（服务方提供，以此服务做鉴权）
        /// </summary>
        public string rsid { get; set; }
        /// <summary>
        /// Rpid
        /// </summary>
        public int rpid { get; set; }
        /// <summary>
        /// Rkey
        /// </summary>
        public string rkey { get; set; }
        /// <summary>
        /// 请求消息唯一号，返回消息id要和该字段一致。
        /// 消息流水号，取值范围[0,8388608]，
        /// 通信双方消息流水号不需要连续，允许中间有跳号
        /// </summary>
        public Int64 rmsgid { get; set; }
        public object rparams { get; set; }
    }

    /// <summary>
    /// 请求参数
    /// </summary>
    public class rparams
    {
        /// <summary>
        /// 学工号
        /// </summary>
        public string rstudentid { get; set; }
        /// <summary>
        /// 班牌能力，现有值：
        /// 0：空闲
        /// 1：拨号拨打
        /// 2：拨号呼入
        /// 3：拨号通话
        /// 4：屏幕直播
        /// </summary>
        public int rtype { get; set; }
    }
}
