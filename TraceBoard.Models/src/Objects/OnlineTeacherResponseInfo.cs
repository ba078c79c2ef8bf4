/*
 * Data shape of a teacher-side online lesson response, like the offline teacher response but
 * adding class id and name, course name, pshaikeinfo, pre-homework and a students url, and with no
 * pclassmode.
 */
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    public class OnlineTeacherResponseInfo
    {
        public string plessionid { get; set; }
        public string pcode { get; set; }
        public string psessionid { get; set; }
        public string pteacherid { get; set; }
        public string ppointid { get; set; }
        public string ppointname { get; set; }
        public string pservertime { get; set; }
        public string pclassid { get; set; }
        public string pclassname { get; set; }
        public string pcoursename { get; set; }
        public string pauthorizever { get; set; }
        public string pnetworktype { get; set; }
        public int pisgroup { get; set; }
        public int pgroupcount { get; set; }
        public List<OnlineStudentState> pstudents { get; set; }
        public List<LessionInfoBackPpage> ppage { get; set; }
        public List<LessionInfoBackPpage> plargepage { get; set; }
        public List<PackagesList> ppackageslist { get; set; }
        /// <summary>
        /// pservice is a long while pserviceurl holds the service list, the same as in the offline
        /// teacher type.
        /// </summary>
        public long pservice { get; set; }
        public List<LessionServiceInfo> pserviceurl { get; set; }
        /// <summary>
        /// Several lists are List&lt;object&gt;, so each reader decides what element type to cast
        /// to.
        /// </summary>
        public List<object> ppaper { get; set; }
        public List<object> pteacherpaper { get; set; }
        public List<object> pteachertask { get; set; }
        public List<object> pprobe { get; set; }
        public List<object> pactivity { get; set; }
        public List<object> pshaikeinfo { get; set; }
        public List<object> pscreens { get; set; }
        public List<ClassWebsites> pclasswebsites { get; set; }
        public List<object> pprehomework { get; set; }
        public string pstudentsurl { get; set; }

        public int pprimaryscreenindex { get; set; }

        /// <summary>
        /// CurrentTask is written in PascalCase among p-prefixed names, so a serializer that maps
        /// by name sees it under that exact spelling.
        /// </summary>
        public CurrentTask CurrentTask { get; set; }
    }
}
