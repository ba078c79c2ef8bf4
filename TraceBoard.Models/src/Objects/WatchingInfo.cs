/*
 * Serializable pair of a student id and a teacher IP string.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class WatchingInfo
    {
        public string pstudentid { get; set; }
        public string pteacherip { get; set; }
    }
}
