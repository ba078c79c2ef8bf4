/*
 * Serializable record of a waiting lesson, like LessionFinished but adding a courseware page
 * count, the current page and three pbk strings.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class LessionWait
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
        /// Start and end times are longs whose unit is not fixed here.
        /// </summary>
        public long pstarttime { get; set; }
        public long pendtime { get; set; }
        //课件pages数，上课时再传过来
        public int plessionpagecount { get; set; }
        public string pointid { get; set; }
        public string pointname { get; set; }
        //当前课件（正常的book.htm）在第几页
        public int pcurrentpage { get; set; }
        /// <summary>
        /// pbk1 to pbk3 are plain strings, and this type gives them no meaning.
        /// </summary>
        public string pbk1 { get; set; }
        public string pbk2 { get; set; }
        public string pbk3 { get; set; }
    }
}
