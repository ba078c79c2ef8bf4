/*
 * Serializable record of a finished lesson: names and ids for course, grade, class, version and
 * point, the term, and start and end times as longs.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class LessionFinished
    {
        public string plessionid { get; set; }
        public string pcoursename { get; set; }
        public string pcourseid { get; set; }
        public string pgradename { get; set; }
        public string pgradeid { get; set; }
        public string pclassname { get; set; }
        public string pclassid { get; set; }
        public string pvername { get; set; }
        public string pverid { get; set; }
        public string pterm { get; set; }
        /// <summary>
        /// Both times are longs whose unit the type does not fix.
        /// </summary>
        public long pstarttime { get; set; }
        public long pendtime { get; set; }
        public string pointid { get; set; }
        public string pointname { get; set; }
    }
}
