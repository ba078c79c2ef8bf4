/*
 * Data shape of a student-side online lesson response, like the offline one but adding gender,
 * class and course names and a students url.
 */
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    public class OnlineStudentResponseInfo
    {
        public string plessionid { get; set; }
        public string pcode { get; set; }
        public string pstudentid { get; set; }
        public string pstudentname { get; set; }
        public string ppointname { get; set; }
        /// <summary>
        /// pgender is an int code, not an enum.
        /// </summary>
        public int pgender { get; set; }
        public string pclassname { get; set; }
        public string pcoursename { get; set; }
        public List<LessionServiceInfo> pservice { get; set; }
        public string ppageurl { get; set; }
        public int ppagecount { get; set; }
        public string pstudentsurl { get; set; }
        public int pteacherislogin { get; set; }
        public List<LessionInfoBackPpage> plargepage { get; set; }
        public List<OnlineStudentState> pstudents { get; set; }
        /// <summary>
        /// pisgroup is an int flag that sits beside the group count and group id.
        /// </summary>
        public int pisgroup { get; set; }
        public int pgroupcount { get; set; }
        public int pgroupid { get; set; }
        public int pstuoperatingenable { get; set; }
    }
}
