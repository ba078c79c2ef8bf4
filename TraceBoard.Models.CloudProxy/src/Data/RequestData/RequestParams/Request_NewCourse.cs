/*
 * NewCourseParams holds the request fields for creating a course for one class. NewCourseParamsBS
 * holds the same fields with comma-separated class ids, class names and times, so it can cover
 * several classes. It splits them into one NewCourseParams per class id. If a start or end time is
 * missing, it fills in a default slot for every class before splitting. An empty result comes back
 * as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TraceBoard.Models.CloudProxy.Data.RequestData.RequestParams
{
    public class NewCourseParams
    {
        public string ruuid;//用户UUID
        public string rsubjectname;//课程名称
        public string rsubjectid;//课程ID
        public string rvername;//版本名称
        public string rverid;//版本ID
        public string rterm;//学期
        public string rclassid;//班级ID
        public string rclassname;//班级名称
        public string rgradeid;//年级ID
        public string rgradename;//年级名称
        public string rgradetypeid;//	年级类型ID
        public string rschoolid;//学校ID
        public string rschool;//学校名称
        public string rareaid;//地区ID
        public string rarea;//地区名称
        public string rcityid;//城市ID
        public string rcity;//城市名称
        public string rbegtime;//课程开始时间
        public string rendtime;//课程结束时间
        public int rchecked;//是否发送短信点名:0不发送;1发送
    }
    public class NewCourseParamsBS : NewCourseParams
    {
        /// <summary>
        /// 获取当前新建的课节数
        /// </summary>
        public int Count
        {
            get
            {
                // Split keeps empty entries. "1,2,3" and "1,,3" both count 3, while null or ""
                // gives 0.
                if (string.IsNullOrEmpty(rclassid))
                {
                    return 0;
                }
                return rclassid.Split(',').Length;
            }
        }

        public string pointname;//知识点名称
        public string pointid;//知识点ID
        public string lessonid;//章节ID
        public string pteachingplanname;//教学环节名称

        /// <summary>
        /// 获取新建班级课程参数列表
        /// </summary>
        /// <returns></returns>
        public List<NewCourseParams> GetListNewCourseParams()
        {
            List<NewCourseParams> lst = new List<NewCourseParams>();

            // Missing ids or names return null, not an empty list.
            if (string.IsNullOrEmpty(rclassid) || string.IsNullOrEmpty(rclassname))
            {
                return null;
            }
            string[] rClassArray = rclassid.Split(',');
            string[] rClassNameArray = rclassname.Split(',');

            // If either time is missing, both are overwritten. The start is two days from now and
            // the end 45 minutes later, both with seconds set to zero. Each is repeated once per
            // class id, so 3 ids give "t,t,t". These values are written into this object's own
            // fields, so later calls see them.
            if(string.IsNullOrEmpty(rbegtime) || string.IsNullOrEmpty(rendtime))
            {
                this.rbegtime = DateTime.Now.AddDays(2).ToString("yyyy-MM-dd HH:mm:00");
                this.rendtime = DateTime.Now.AddDays(2).AddMinutes(45).ToString("yyyy-MM-dd HH:mm:00");
                this.rbegtime = string.Join(",", Enumerable.Repeat(this.rbegtime, rClassArray.Length));
                this.rendtime = string.Join(",", Enumerable.Repeat(this.rendtime, rClassArray.Length));
            }

            string[] Begtime = rbegtime.Split(',');
            string[] Endtime = rendtime.Split(',');


            // The loop count comes from the ids only. Names and times are read at the same index.
            // If a name or time list is shorter, the IndexOutOfRangeException is caught and
            // logged, and that class is skipped. For example, ids "1,2,3" with names "A,B" yield
            // two entries.
            int iCount = rClassArray.Length;

            for (int i = 0; i < iCount; i++)
            {
                try
                {
                    // Only the fields declared on NewCourseParams are copied. The point, lesson
                    // and teaching-step fields of this subclass are not carried into the per-class
                    // entries.
                    NewCourseParams model = new NewCourseParams();
                    model.rarea = this.rarea;
                    model.rareaid = this.rareaid;
                    model.rbegtime = Begtime[i];
                    model.rendtime = Endtime[i];
                    model.rchecked = this.rchecked;
                    model.rcity = this.rcity;
                    model.rcityid = this.rcityid;
                    model.rclassid = rClassArray[i];
                    model.rclassname = rClassNameArray[i];
                    model.rgradeid = this.rgradeid;
                    model.rgradename = this.rgradename;
                    model.rgradetypeid = this.rgradetypeid;
                    model.rschool = this.rschool;
                    model.rschoolid = this.rschoolid;
                    model.rsubjectid = this.rsubjectid;
                    model.rsubjectname = this.rsubjectname;
                    model.rterm = this.rterm;
                    model.ruuid = this.ruuid;
                    model.rverid = this.rverid;
                    model.rvername = this.rvername;
                    lst.Add(model);
                }
                catch (Exception ex)
                {
                    TRACEBoard.Logger.TestLog.WriteLogAndRow("获取班级课程出现异常" + ex.ToString(), "NewCourse", "获取班级课程参数列表", false, false);
                }
            }
            // Null is returned both for missing input and when every entry failed, so callers
            // cannot tell the two cases apart.
            if (lst.Count == 0)
            {
                lst = null;
            }
            return lst;
        }

    }
}
