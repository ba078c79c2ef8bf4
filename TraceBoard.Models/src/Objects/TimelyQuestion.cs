/*
 * Records a student's result for a timely question: id, name, type and a success flag of 1 or 0.
 * TimelyQuestionRate carries only the student's id and name.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class TimelyQuestion
    {
        public String pstudentid { get; set; }

        public String pstudentname { get; set; }

        public Int32 ptype { get; set; }

        /// <summary>
        /// 1:success, 0:fail
        /// </summary>
        public Int32 psuccess { get; set; }
    }

    [Serializable]
    public class TimelyQuestionRate
    {
        public String pstudentid { get; set; }

        public String pstudentname { get; set; }
    }
}
