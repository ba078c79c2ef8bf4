using System;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 课间类型
    /// </summary>
    [Serializable]
    public class LessionInfoBackPpage
    {
        /// <summary>
        /// 课间类型
        /// </summary>
        public LessionMode ppagetype { get; set; }

        /// <summary>
        /// PPT 课间 URL
        /// </summary>
        public string purl { get; set; }
    }

    /// <summary>
    /// 当前页面信息
    /// </summary>
    [Serializable]
    public class PPTPageInfo
    {
        /// <summary>
        /// 动画数量
        /// </summary>
        public int Animate { get; set; }

        /// <summary>
        /// 页面数量
        /// </summary>
        public int PageNum { get; set; }
    }
}
