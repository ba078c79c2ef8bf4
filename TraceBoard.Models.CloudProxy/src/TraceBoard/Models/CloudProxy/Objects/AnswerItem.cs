using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class AnswerItem
    {
        /// <summary>
        /// 题目序号
        /// </summary>
        public int anpaqanum { get; set; }

        /// <summary>
        /// 云端题目序号
        /// </summary>
        public string anpaqacloudnum { get; set; }

        /// <summary>
        /// 题目内容
        /// </summary>
        public string ancont { get; set; }

        /// <summary>
        /// 应得分数
        /// </summary>
        public string anitemdesignscore { get; set; }

        /// <summary>
        /// 实得分数
        /// </summary>
        public string anitemgetscore { get; set; }

        /// <summary>
        /// 答案是否正确
        /// </summary>
        public int anisright { get; set; }

        /// <summary>
        /// 教师评语
        /// </summary>
        public string teachermarks { get; set; }
    }
}
