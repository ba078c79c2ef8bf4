/*
 * Runs a self-directed exploration task in a lesson: the teacher side sends one task page to every
 * student, students upload result files and counts, and the teacher side closes the task.
 * SendExplorationSelfFromTeacher marks the package sent, records the task as current, opens the
 * submission statistics page and pushes the probe to each student, then stamps a shared send time.
 * SubmitExplorationSelf counts each upload on that page, stores the file with that stamp and
 * notifies the teacher. CloseingExplorationSelf closes the page, re-enables courseware, tells
 * students to close and clears the current task, so the expected order is send, submit, close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Internationality;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ConstData.Utility;
using WelneZo.LogNumAttribute;
using TraceBoard.Models.ConstData;

namespace TraceBoard.Controllers
{
    public class ProbeController : LogNumControllerBase
    {

        /// <summary>
        /// Static, so it is shared by all controller instances and requests. It holds the UTC tick
        /// count of the most recent send and is passed with every later upload; before any send it
        /// is 0, and a second send overwrites it.
        /// </summary>
        static long sendTimeTicks;
        #region 程序控制类
        /// <summary>
        /// 教师端发送自主探究
        /// </summary>
        /// <param name="rprobeid">任务单Id(教师端)</param>
        /// <param name="rpage">页码</param>
        /// <returns></returns>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "03", Fun3 = "02", Fun4 = "02", Description = "智动课堂,通用,上课功能,学生活动,资料下发")]
        public ActionResult SendExplorationSelfFromTeacher(string rprobeid, int rpage)
        {
            if (string.IsNullOrWhiteSpace(rprobeid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rprobeid "));
            }
            // Page 0 is accepted; only negative pages are rejected.
            if (rpage<0)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rpage "));
            }

            //首先修改资料下发的状态为已发送状态
            ClassroomFacade.Instance.Lession.SetPackageSentState(rprobeid, "Sent");
            //修改上课的状态为自主探究已经开始
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<string>(LessonStatusValues.SelfProbeId, rprobeid);
            // The sent state, lesson status and current task are all set before the probe data is
            // fetched or pushed, so an exception further down leaves them in place.
            LessionState.Instance.SetCurrentTask(LessionPreviewType.SelfProbe, rprobeid);
            //封装数据开始
            SelfProbe sp = new SelfProbe();
            //获取到当前任务自主探究ID包含当前页任务
            sp =ClassroomFacade.Instance.Lession.GetSelfProbe(rprobeid, rpage);
            //获取所有学生
            List<TraceBoard.Models.Data.User> users = ClassroomFacade.Instance.ClassRoom.AllStudents;

            // Courseware stays disabled while the statistics page is open; CloseingExplorationSelf
            // turns it back on.
            ClassroomFacade.Instance.Preview.EnableCourseware(false);
            // The page is fetched with the same type, -1 and true here, in SubmitExplorationSelf
            // and in CloseingExplorationSelf. Opening it with the student list and probe name lets
            // it track who has submitted.
            var test = ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true);
            test.Open(users, sp.pprobename);

            //向学生端发送自主探究题目
            users.ForEach(s =>
            {
                // Every student receives the same SelfProbe object under the Probe command.
                Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.Probe, sp);
            });
            // The stamp is taken after all pushes, so it marks when sending finished.
            sendTimeTicks = DateTime.UtcNow.Ticks;
            return new ObjectJsonResult(new
            {
                result = 1,
                resultid = rprobeid
            });

        }
        /// <summary>
        /// 教师端或者系统关闭自主探究
        /// </summary>
        /// <returns></returns>
        public ActionResult CloseingExplorationSelf()
        {
            // Closes the statistics page opened by SendExplorationSelfFromTeacher before
            // courseware is re-enabled.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Close(true);
            ClassroomFacade.Instance.Preview.EnableCourseware(true);
            string msg = ResourceCulture.Instance.GetString("controller_probe_message_002");
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                // Probe_Close carries no payload; students only need the command.
                Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.Probe_Close);
            });

            //修改上课的状态为自主探究已经结束
            ClassroomFacade.Instance.Lession.SetSentPackageAsCompleted();
            LessionState.Instance.ClearCurrentTask();
            return new BooleanJsonResult(true);

        }
        #endregion

        #region 数据管理类
        /// <summary>
        /// 这是文件提交接口，需要学生端按照接口参数规范调用，学生端什么时候提交文件，学生端决定
        /// </summary>
        /// <param name="rstudentid">学生ID</param>
        /// <param name="rusetime">做题用时</param>
        /// <param name="rfilepath">文件地址</param>
        /// <param name="rfiletype">文件类型</param>
        /// <returns></returns>
        public ActionResult SubmitExplorationSelf(string rstudentid, string rusetime, string rfiletype,string rtaskid, string rfilepath)
        {
            // rstudentid and rfiletype must contain non-whitespace text, while rfilepath and
            // rtaskid are only checked for null or empty, so whitespace-only values pass; rusetime
            // is not checked.
            if (string.IsNullOrWhiteSpace(rstudentid) || string.IsNullOrWhiteSpace(rfiletype))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid or rfiletype"));
            }
            if (string.IsNullOrEmpty(rfilepath))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rfilepath"));
            }
            if (string.IsNullOrEmpty(rtaskid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtaskid"));
            }

            // The submission is counted on the statistics page before the file record is stored.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Call<string>("Submit",rstudentid);

            // The probe type is always Self here, and sendTimeTicks is the shared stamp from the
            // latest send.
            ClassroomFacade.Instance.Lession.UploadStudentProbeFile(rstudentid, rusetime, rfiletype, ProbeType.Self, rtaskid, rfilepath,sendTimeTicks);
            StudentLessionState received = new StudentLessionState();
            received.pstudentid = rstudentid;
            received.ptype = (int)StudentStatusType.学生自主探究提交;
            received.ptaskid = rtaskid;
            // The teacher connection receives the student id, the self-exploration submit status
            // and the task id.
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, received);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Stores a count a student reports for a task. rprobetype is cast through short before
        /// becoming ProbeType, so in the default unchecked context an out-of-range value such as
        /// 65537 truncates to 1. rprobecount is not validated.
        /// </summary>
        public ActionResult SubmitProbeCount(string rstudentid, int rprobetype, string rtaskid, int  rprobecount)
        {
            if (string.IsNullOrWhiteSpace(rstudentid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid"));
            }
            if (string.IsNullOrEmpty(rtaskid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtaskid"));
            }
            //学习提交探究记数
            ClassroomFacade.Instance.Lession.SubmitProbeCount(rstudentid, (ProbeType)(short)rprobetype, rtaskid, rprobecount);
            return new BooleanJsonResult(true);
        }
        #endregion
    }
}
