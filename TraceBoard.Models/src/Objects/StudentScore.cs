/*
 * Pairs a student id with an integer mark.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class StudentScore
    {
        public String pstudentid { get; set; }

        public Int32 pmark { get; set; }
    }
}
