/*
 * Mutable record of the lesson in progress: teaching plan, class, grade, course, textbook version,
 * term, knowledge point, start and end times, and page position. Clone builds a new instance field
 * by field. ComparePropertysValueEqual tests a fixed set of fields for equality.
 */
namespace WelneZo
{
    public class Tb5CourseInfo
    {
        public string pTeachingPlanName = string.Empty;//教案名称 

        public bool IsOpenPlan = false;
        
        public string plessionid = string.Empty;// 课程阶段Id      String(24)      Y   

        public string pcoursename = string.Empty; // 科目的中文名称       String(100)         Y   
        public string pcourseid = string.Empty;// 课程的ID 

        public string pgradename = string.Empty;// 年级中文名称

        public string pgradeid = string.Empty;// 年级 Id

        public string pclassname = string.Empty;// 班级中文名称

        public string pclassid = string.Empty;// 班 级 Id

        public string pvername = string.Empty;// 课本版本中文名称

        public string pverid = string.Empty;// 课本版本Id
        public string pterm = string.Empty;// 学期

        public string pointname = string.Empty;// 知识点中文名称

        public string pointid = string.Empty;// 知识点Id
        /// <summary>
        /// Both times are in seconds, per the field comments; nothing here checks that pendtime
        /// comes after pstarttime.
        /// </summary>
        public long pstarttime = 0;// 上课开始时间 单位秒

        public long pendtime = 0;// 上课结束时间 单位秒

        /// <summary>
        /// Plain counters; this class never keeps pcurrentpage within plessionpagecount.
        /// </summary>
        public long plessionpagecount = 0;// 当前课件页数
        public long pcurrentpage = 0;// 当前课件位置

        public string pbk2 = string.Empty;// 备用字段

        public bool isHaveTbp = true; //是否含有Tbp文件

        /// <summary>
        /// Each copied field is a long, a bool or an immutable string, so sharing the string references
        /// still leaves the copy independent of the source.
        /// </summary>
        public Tb5CourseInfo Clone()
        {
            Tb5CourseInfo copy = new Tb5CourseInfo()
            {
                pTeachingPlanName = this.pTeachingPlanName,
                IsOpenPlan = this.IsOpenPlan,
                plessionid = this.plessionid,
                pcoursename = this.pcoursename,
                pcourseid = this.pcourseid,
                pgradename = this.pgradename,
                pgradeid = this.pgradeid,
                pclassname = this.pclassname,
                pclassid = this.pclassid,
                pvername = this.pvername,
                pverid = this.pverid,
                pterm = this.pterm,
                pointname = this.pointname,
                pointid = this.pointid,
                pstarttime = this.pstarttime,
                pendtime = this.pendtime,
                plessionpagecount = this.plessionpagecount,
                pcurrentpage = this.pcurrentpage,
                pbk2 = this.pbk2,
                isHaveTbp = this.isHaveTbp
            };
            return copy;
        }

        /// <summary>
        /// A null argument yields false. Each &amp;&amp; short-circuits, so once a field differs
        /// the rest are skipped. Strings compare by content with ==, so two nulls match but null
        /// and empty do not. pbk2 and isHaveTbp take no part, e.g. objects that differ only in
        /// isHaveTbp compare equal.
        /// </summary>
        public bool ComparePropertysValueEqual(Tb5CourseInfo other)
        {
            bool isequal = false;
            if (other == null) return isequal;
            isequal = true;
            isequal = isequal && (this.IsOpenPlan == other.IsOpenPlan);
            isequal = isequal && (this.pclassid == other.pclassid);
            isequal = isequal && (this.pclassname == other.pclassname);
            isequal = isequal && (this.pcourseid == other.pcourseid);
            isequal = isequal && (this.pcoursename == other.pcoursename);
            isequal = isequal && (this.pcurrentpage == other.pcurrentpage);
            isequal = isequal && (this.pendtime == other.pendtime);
            isequal = isequal && (this.pgradeid == other.pgradeid);
            isequal = isequal && (this.pgradename == other.pgradename);
            isequal = isequal && (this.plessionid == other.plessionid);
            isequal = isequal && (this.plessionpagecount == other.plessionpagecount);
            isequal = isequal && (this.pointid == other.pointid);
            isequal = isequal && (this.pointname == other.pointname);
            isequal = isequal && (this.pstarttime == other.pstarttime);
            isequal = isequal && (this.pTeachingPlanName == other.pTeachingPlanName);
            isequal = isequal && (this.pterm == other.pterm);
            isequal = isequal && (this.pverid == other.pverid);
            isequal = isequal && (this.pvername == other.pvername);
            return isequal;
        }

    }
}
