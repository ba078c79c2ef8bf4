/*
 * Runs student self-grouping and its alternatives for a classroom. StudentSelectGroup sets the
 * group count, resets the shared roster and pushes the group list to every student. Each
 * StudentSubmitGroupInfo then places one student under a size cap and updates the preview page and
 * the teacher. TeacherSubmitFinalGroup closes the preview and stores the teacher's chosen grouping
 * in the lesson. AutoGroup offers a random grouping instead, and the share-result methods pass
 * files among members of a group. The roster and count are static, so every controller instance
 * shares them across requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Exceptions;
using Newtonsoft.Json.Linq;
using TraceBoard.Internationality;


namespace TraceBoard.Controllers
{
    public class GroupController : ControllerBase
    {
        /// <summary>
        /// Holds the tentative student-to-group assignments from self-selection. Every read and
        /// write of it here is taken under a lock on the list itself.
        /// </summary>
        static List<StudentGroup> groupInfo = new List<StudentGroup>();
        /// <summary>
        /// Stays zero until StudentSelectGroup runs, and submissions are refused while it is zero.
        /// </summary>
        static int groupCount = 0;
        #region Method for TraceBoard==================================================
        public ActionResult StudentSelectGroup(int rgroupcount)
        {
            if (rgroupcount < 1 || rgroupcount > 10)
            {
                throw new InvalidInputParameterException("分组数量不符合要求!");
            }

            lock (groupInfo)
            {
                // Starting a new selection discards every earlier assignment, so students must
                // submit again.
                groupInfo.Clear();
                groupCount = rgroupcount;
            }

            var groups = new PGroupInfo();
            groups.pgroupinfo = new List<PGroup>();
            for (int i = 1; i <= rgroupcount; i++)
            {
                // Group ids are the numbers 1 to count as strings, so a count of 3 yields ids "1",
                // "2" and "3", each name suffixed with 组.
                groups.pgroupinfo.Add(new PGroup { pgroup = i.ToString(), pgroupname = i.ToString() + "组" });
            }
            // The preview page opens with the group list and the current students before students
            // are told to choose.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.StudentGroup, -1, true).Open(new object[] { groups, ClassroomFacade.Instance.ClassRoom.AllStudents });
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.StudentSelectGroup, groups));
            return new BooleanJsonResult(true);
        }

        public ActionResult StudentSubmitGroupInfo(string rgroupid,string rstudentid,string rstudentname)
        {
             if (string.IsNullOrEmpty(rgroupid))
             {
                 throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rgroupid "));
             }
             if (string.IsNullOrEmpty(rstudentid))
             {
                 throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rstudentid "));
             }
             if (string.IsNullOrEmpty(rstudentname))
             {
                 throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rstudentname "));
             }
             //分组数量由StudentSelectGroup设定，之前不能提交
             if (groupCount == 0)
             {
                 throw new InvalidInputParameterException("分组数量不符合要求!");
             }
             //判断某个组是是否已满，如果满不允许进入
             lock (groupInfo)
             {
                 //计算总人数
                 var studentsCount = ClassroomFacade.Instance.ClassRoom.AllStudents.Count;
                 //小组应该多少人
                 var maxInGroup = studentsCount % groupCount == 0 ? studentsCount / groupCount : studentsCount / groupCount + 1;//每组的人数
                 // The remainder of students over groups is how many groups may reach the
                 // rounded-up size maxInGroup. With 10 students and 3 groups, maxInGroup is 4 and
                 // the remainder is 1, so only one group may hold 4. With 9 students the values
                 // are 3 and 0, and only the size cap applies.
                 var currentProcessingGroupStudentCount = studentsCount % groupCount;
                 // A student already placed is taken out first, so a resubmission moves them
                 // rather than adding a duplicate entry.
                 var groupAs = groupInfo.Where(g => g.rstudentid == rstudentid).FirstOrDefault();
                 if (groupAs!=null)//先移除已有的
                 {
                     groupInfo.Remove(groupAs);
                 }
                 //先新增
                 var group = new StudentGroup { rgroupid = rgroupid, rgroupname = rgroupid + "组", rstudentid = rstudentid };
                 // The entry is added tentatively so the counts below include it. On rejection it
                 // is removed and any earlier entry is restored, which leaves the roster
                 // unchanged.
                 groupInfo.Add(group);
                 // Rejects the submission once the chosen group would exceed maxInGroup. With no
                 // students connected maxInGroup is 0, so every submission fails here.
                 if (groupInfo.Where(g => g.rgroupid == rgroupid).Count() > maxInGroup)
                 {
                     //移除，抛异常
                     groupInfo.Remove(group);
                     if (groupAs != null)//还原
                     {
                         groupInfo.Add(groupAs);
                     }
                     throw new InvalidInputParameterException(string.Format("{0}组人员已满,请选择其他小组!",rgroupid));
                 }
                 var availbleCount = 0;
                 //不能整数除尽的情况下
                 var keyValuePair = groupInfo.GroupBy(s => s.rgroupid);
                 foreach (var i in keyValuePair)
                 {
                     var values = i.ToList();
                     if (values.Count >= maxInGroup)
                     {
                         availbleCount++;
                     }
                 }
                 // This counts groups at maxInGroup, including this student's tentative entry.
                 // With 10 students and 3 groups, a second group reaching 4 makes the count 2.
                 // That exceeds the remainder 1, so the submission is refused. When the remainder
                 // is zero, this check is skipped.
                 if (availbleCount > currentProcessingGroupStudentCount && currentProcessingGroupStudentCount>0)//此情况中 不能存在=的情况，只能存在>的情况
                 {
                     groupInfo.Remove(group);
                     if (groupAs != null)//还原
                     {
                         groupInfo.Add(groupAs);
                     }
                     throw new InvalidInputParameterException(string.Format("{0}组人员已满,请选择其他小组!", rgroupid));
                 }
                 var pterms = new string[3];
                 pterms[0] = rgroupid;
                 pterms[1] = rstudentid;
                 pterms[2] = rstudentname;
                 // AddStudent on the preview page receives the group id, the student id and the
                 // name, in that order.
                 ClassroomFacade.Instance.Preview.GetPage(PreviewType.StudentGroup, -1, true).Call("AddStudent", pterms);
                 Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentSubmitGroupInfo, new { pgroup = rgroupid, pgroupname = rgroupid + "组", pstudentid = rstudentid, pstudentname = rstudentname });
             }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Each element of the teacher's final list is one student with its group. Both the push
        /// payload and the groups stored in the lesson are built from it.
        /// </summary>
        public ActionResult TeacherSubmitFinalGroup(RGroup[] rgroupinfo)
        {
            //处理存储逻辑
            var studentGroups = new List<StudentGroup> { };
            var psgroup = new PStudentGroupInfo { pgroupinfo = new List<PStudentGroup>() };
            foreach (var student in rgroupinfo)
            {

                psgroup.pgroupinfo.Add(new PStudentGroup { pgroup = student.rgroupid, pgroupname = student.rgroupname, pstudentid = student.rstudentid, pstudentname = student.rstudentname });
                studentGroups.Add(new StudentGroup { rgroupid = student.rgroupid, rgroupname = student.rgroupname, rstudentid = student.rstudentid });

            }
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.StudentGroup, -1, true).Close(false);
            ClassroomFacade.Instance.Lession.AddStudentGroups(studentGroups.ToArray());
            // Every student receives the full final list, not just their own group.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TeacherSubmitFinalGroup, psgroup));
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Uses the same 1 to 10 range as StudentSelectGroup. The random grouping is pushed to the
        /// teacher and all students but is not written to the static roster or the lesson.
        /// </summary>
        public ActionResult AutoGroup(int rgroupcount)
        {
            if (rgroupcount < 1 || rgroupcount > 10)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rgroupcount "));
            }
            PStudentGroupInfo psgroup = new PStudentGroupInfo();
            psgroup.pgroupinfo = new List<PStudentGroup>();
            psgroup.pgroupinfo = ClassroomFacade.Instance.ClassRoom.GetGroupDataByRandom(rgroupcount);
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.AutoGroupInfo, psgroup);
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.AutoGroupInfo, psgroup));
            return new BooleanJsonResult(true);
        }

        public ActionResult SetGroupState(int rstate)
        {
            // The state is stored on the classroom without a range check and echoed to every
            // student as pstate.
            ClassroomFacade.Instance.ClassRoom.GroupState = rstate;
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.SetGroupState, new { pstate = rstate }));
            return new BooleanJsonResult(true);
        }

        public ActionResult SendShareResult(string rgroupid, string ruserid, string rusername, string rfilename, string rfilepath, string rtaskid)
        {
            var students = ClassroomFacade.Instance.Lession.GetGroupStudents(rgroupid);
            string downloadPath = ClassroomFacade.Instance.Lession.GetGroupShareResultPath(rfilepath);
            // The classroom's share list is created on first use, and each shared file is then
            // appended with its group, task and download path.
            if (ClassroomFacade.Instance.ClassRoom.GroupShareResultList==null)
            {
                ClassroomFacade.Instance.ClassRoom.GroupShareResultList = new List<GroupShareResult>{};
            }
            ClassroomFacade.Instance.ClassRoom.GroupShareResultList.Add(new GroupShareResult { groupid = rgroupid, taskid = rtaskid, pathurl = downloadPath });

            // The sender, matched by user id, is skipped, and every other member of the group
            // receives the download path.
            students.ForEach(s => { if (s.UserId != ruserid) { Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.GroupShareResult, new { pfilepath = downloadPath }); } });
            return new BooleanJsonResult(true);
        }
        public ActionResult GetShareResultList(string rgroupid, string rtaskid)
        {
            // Share results are looked up in the lesson by group and task and returned directly to
            // the caller.
            var urls = ClassroomFacade.Instance.Lession.GetShareResultListUrl(rgroupid, rtaskid);
            return new ObjectJsonResult(new { fileurl = urls });
        }
        #endregion
    }
}
