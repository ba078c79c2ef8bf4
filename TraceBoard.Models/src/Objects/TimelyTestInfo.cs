/*
 * Messages for in-class timely tests. TimelyTestInfo announces a test by type, task id, name, URL
 * and send time, and the send time is kept as a string. TestingQuestion groups TestingAnswer
 * entries, each with shared text, text with a reference answer, a float proportion and a list of
 * students.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class TimelyTestInfo
    {
        /// <summary>
        /// 测评类型:
        /// 1:抢答，4:选人答题，10:竞赛
        /// </summary>
        public Int32 ptype { get; set; }

        public String ptaskid { get; set; }

        public String ptaskname { get; set; }

        /// <summary>
        /// 如果是抢答功能的话,是无
        /// </summary>
        public String purl { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public String psendtime { get; set; }
    }

    [Serializable]
    public class TestingQuestion
    {
        public List<TestingAnswer> panswer { get; set; }
    }

    [Serializable]
    public class TestingAnswer
    {
        /// <summary>
        /// 分享给其他学生的信息
        /// </summary>
        public String pcontent { get; set; }

        /// <summary>
        /// 带有参考答案分享的信息
        /// </summary>
        public String pcontent_text { get; set; }

        /// <summary>
        /// 比例
        /// </summary>
        public float pscale { get; set; }

        public List<Student> pstudent { get; set; }
    }

    /// <summary>
    /// The type codes listed here (1, 3, 4) differ from those on TimelyTestInfo (1, 4, 10), so read
    /// a code against the class it came from.
    /// </summary>
    [Serializable]
    public class TimelyTest
    {
        /// <summary>
        /// 类型
        /// 1: 抢答
        /// 3: 投票
        /// 4: 选人答题
        /// </summary>
        public Int32 ptype { get; set; }
    }
}
