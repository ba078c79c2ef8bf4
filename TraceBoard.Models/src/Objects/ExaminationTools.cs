using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 随机试题的单个试题内容
    /// </summary>
    [Serializable]
    public class ExaminationQuestion
    {
        /// <summary>
        /// 试题唯一标识
        /// </summary>
        public string pquestionid { get; set; }

        /// <summary>
        /// 试题题目
        /// </summary>
        public string pquestion { get; set; }

        /// <summary>
        /// 试题评分标准
        /// </summary>
        public float prightscale { get; set; }

        /// <summary>
        /// 试题正确答案描述
        /// </summary>
        public string prightanswer { get; set; }

        /// <summary>
        /// 试题学生回答情况
        /// </summary>
        public List<ExaminationAnswer> panswer { get; set; }
    }

    /// <summary>
    /// 随机试题的单个试题的单个回答内容
    /// </summary>
    [Serializable]
    public class ExaminationAnswer
    {
        /// <summary>
        /// 学生回答内容
        /// </summary>
        public string pcontent { get; set; }
        
        /// <summary>
        /// 学生回答内容文本
        /// </summary>
        public string pcontent_text { get; set; }
        
        /// <summary>
        /// 学生回答的评分
        /// </summary>
        public float pscale { get; set; }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<Student> pstudent { get; set; }
    }

    /// <summary>
    /// 随机试题单个设问的提交的内容
    /// </summary>
    public class ExamItemSubmitContent
    {
        /// <summary>
        /// 课次唯一标识
        /// </summary>
        public string Pauuid { get; set; }

        /// <summary>
        /// 题目主码
        /// </summary>
        public int Pamaincode { get; set; }
        
        /// <summary>
        /// 题目编号
        /// </summary>
        public int Paqanum { get; set; }

        /// <summary>
        /// 题目在云端的唯一标识
        /// </summary>
        public string Paqacloudnum { get; set; }
        
        /// <summary>
        /// 提交的答案内容
        /// </summary>
        public string Answer { get; set; }
    }
}
