/*
 * Carries a student's name and ID with lessionid, paper and question IDs; unlike ItemData, time is
 * held as a string, not an int.
 */
using System;

namespace ExamStatisServer.Data.Object
{
	public class StudentInfo
    {
        public string stuname { get; set; }

        public string time { get; set; }

        public string lessionid { get; set; }

        public string studentid { get; set; }
        /// <summary>
        /// 卷子ID
        /// </summary>
        public string paperid { get; set; }
        /// <summary>
        /// 题目ID
        /// </summary>
        public string questionid { get; set; }

    }
}
