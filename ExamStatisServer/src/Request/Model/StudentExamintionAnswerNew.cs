/*
 * Holds one student's answer sheet for an exam: totals for the sheet, then ans, a list of Answer
 * entries; each Answer holds AnswerMainItem summaries for sections, and each of these holds
 * AnswerItem results for single questions. Scores are kept as strings, and most counts and flags
 * are nullable ints, so a value missing from JSON becomes null. Clone gives an independent copy by
 * a Json.NET round trip.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ExamStatisServer.Request.Model
{
    [Serializable]
    public class StudentExamintionAnswerNew
    {
        /// <summary>
        /// 考试ID
        /// </summary>
        public string anuuid { get; set; }

        /// <summary>
        /// 考试学生ID
        /// </summary>
        public string anstuid { get; set; }

        /// <summary>
        /// 考试名称
        /// </summary>
        public string aname { get; set; }

        /// <summary>
        /// 设计总分
        /// </summary>
        public string andesignscore { get; set; }

        /// <summary>
        /// 获得分数
        /// </summary>
        public string angetscore { get; set; }

        /// <summary>
        /// 考试开始时间
        /// </summary>
        public long anstartime { get; set; }

        /// <summary>
        /// 考试结束时间
        /// </summary>
        public long anendtime { get; set; }

        /// <summary>
        /// Per-question answer data, grouped under the question's number in the paper (anmaincode).
        /// </summary>
        public  List<Answer> ans { get; set; }

        /// <summary>
        /// Serializes the sheet to JSON and reads it back, so the copy shares no lists or objects
        /// with the original and edits to one do not show in the other. Only what Json.NET writes
        /// survives: the public properties shown here.
        /// </summary>
        public StudentExamintionAnswerNew Clone()
        {
            string json = JsonConvert.SerializeObject(this);
            StudentExamintionAnswerNew newstu = JsonConvert.DeserializeObject<StudentExamintionAnswerNew>(json);
            return newstu;
        }
    }
    [Serializable]
    public class Answer
    {
        /// <summary>
        /// 试题在试卷中的序号
        /// </summary>
        public int anmaincode { get; set; }
        public List<AnswerMainItem> anmainitem { get; set; }
    }

    /// <summary>
    /// Section-level result: right and wrong counts, an all-right flag, and the section's design
    /// and obtained scores, with the per-question results in anpaqamainitem.
    /// </summary>
    [Serializable]
    public class AnswerMainItem
    {
        /// <summary>
        /// 试卷大题题号
        /// </summary>
        public int? anpaqamainnum { get; set; }

        /// <summary>
        /// 缓存试卷大题云平台编号
        /// </summary>
        public string anpaqamaincloudnum { get; set; }

        /// <summary>
        /// 试卷大题类型
        /// </summary>
        public int? anpaqamaintype { get; set; }

        /// <summary>
        /// 试卷大题是否全部正确
        /// </summary>
        public int? anpaqamainisallright { get; set; }
        
        /// <summary>
        /// 试卷大题中答对的小题数量
        /// </summary>
        public int? anpaqamaincocount { get; set; }

        /// <summary>
        /// 试卷大题中答错的小题数量
        /// </summary>
        public int? anpaqamainwrongcount { get; set; }
        
        /// <summary>
        /// 考试大题设计总分
        /// </summary>
        public string anmainitemdesignscore { get; set; }

        /// <summary>
        /// 考试大题获得分数
        /// </summary>
        public string anmainitemgetscore { get; set; }

        /// <summary>
        /// 试卷大题中试题
        /// </summary>
        public List<AnswerItem> anpaqamainitem { get; set; }
    }

    /// <summary>
    /// Result for one question: the student's answer text, design and obtained scores, a
    /// right/wrong flag, and anqatype, which uses the same type numbering as QuestionEntity.qatype.
    /// </summary>
    [Serializable]
    public class AnswerItem
    {
        /// <summary>
        /// 试卷中题目序列号
        /// </summary>
        public int? anpaqanum { get; set; }

        /// <summary>
        /// 缓存试卷中题目云平台编号
        /// </summary>
        public string anpaqacloudnum { get; set; }

        /// <summary>
        ///试题内容
        /// </summary>
        public string ancont { get; set; }

        /// <summary>
        /// 考试子题设计总分
        /// </summary>
        public string anitemdesignscore { get; set; }

        /// <summary>
        /// 考试子题获得分数
        /// </summary>
        public string anitemgetscore { get; set; }

        /// <summary>
        ///子题题型 1.单选2.多选3.判断4.填空5.解答6,填空多个空7.解答comlex8.古诗文填空9，古诗文解释10，诵读
        /// </summary>
        public int? anqatype { get; set; }

        /// <summary>
        /// 子题是否正确
        /// </summary>
        public int? anisright { get; set; }

        /// <summary>
        /// 子题内答案类型,填写选择项对应的是什么类型 1文字 2图片
        /// </summary>
        public int? ancontType { get; set; }

        /// <summary>
        /// 子题授课老师评语
        /// </summary>
        public string andetail { get; set; }
    }
}
