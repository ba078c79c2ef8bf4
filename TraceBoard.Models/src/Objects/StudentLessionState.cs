/*
 * Reports a student's state for a task: the student and task ids, a numeric type, the pbak string,
 * and a list of TestingAnswer entries.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class StudentLessionState
    {
        public String pstudentid { get; set; }

        public Int32 ptype { get; set; }

        /// <summary>
        /// 答题的平均时间，格式：3009
        /// </summary>
        public String pbak { get; set; }

        public String ptaskid { get; set; }

        public List<TestingAnswer> pdata { get; set; }
    }
}
