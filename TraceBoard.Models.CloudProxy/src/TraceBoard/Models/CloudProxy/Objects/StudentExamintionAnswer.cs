using System;
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class StudentExamintionAnswer
    {
        /// <summary>
        /// 考试唯一ID
        /// </summary>
        public string anuuid { get; set; }

        /// <summary>
        /// 学生唯一ID
        /// </summary>
        public string anstuid { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string aname { get; set; }

        /// <summary>
        /// 应得总分数
        /// </summary>
        public string andesignscore { get; set; }

        /// <summary>
        /// 实得总分数
        /// </summary>
        public string angetscore { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public long anstartime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public long anendtime { get; set; }

        /// <summary>
        /// 答案
        /// </summary>
        public List<Answer> ans { get; set; }

    }
}
