/*
 * Runs the classroom activity flow between the teacher and the connected student clients.
 * StartClassAcitivity and SendCurrentPage push an activity to every student and open the submit
 * statistics page. SubmitAcitivity records each student's result and reports it to the teacher,
 * and ReceiveResultOfAcitivity closes the activity on all clients. The static sendTimeTicks ties
 * these together: it is stamped when an activity is started and later passed along with every
 * submitted result. Shared classroom state lives in the ClassroomFacade and LessionState
 * singletons, so these actions assume one active lesson at a time.
 */
namespace TraceBoard.Controllers
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using WelneZo.LogNumAttribute;

    using TraceBoard.Core.JController;
    using TraceBoard.Models;
    using TraceBoard.Models.Activities;
    using TraceBoard.Models.ConstData.Utility;
    using TraceBoard.Models.Data;
    using TraceBoard.Models.Enums;
    using TraceBoard.Models.Exceptions;
    using TraceBoard.Models.Objects;
    using TraceBoard.Internationality;

    public class ClassAcitivityController : LogNumControllerBase
    {
        /// <summary>
        /// UTC tick count of the last StartClassAcitivity call. It is static, so every controller
        /// instance shares it, and each new start overwrites it. SubmitAcitivity forwards it with
        /// each result.
        /// </summary>
        private static long sendTimeTicks;

        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "03", Fun3 = "02", Fun4 = "03", Description = "智动课堂,通用,上课功能,学生活动,练习下发")]
        public ActionResult StartClassAcitivity(int rstatus, string ractivityid, string rfiletype, string ractivityname, string rfilepath)
        {
            // Only statuses 1 to 3 are accepted. 1 reuses an existing activity, while 2 and 3 also
            // need a file path and upload a new resource.
            if (rstatus > 3 || rstatus < 1)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstatus "));
            }
            if (string.IsNullOrWhiteSpace(ractivityid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "ractivityid "));
            }
            if (string.IsNullOrEmpty(rfiletype))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rfiletype"));
            }


            ClassAcitivityInfo info = null;
            // For 2 and 3 the resource is uploaded under the teacher's user id with the fixed kind
            // "activity", and the returned info describes the new activity. For 1 the stored
            // activity is fetched by id.
            if (rstatus == 2 || rstatus == 3)
            {
                if (string.IsNullOrEmpty(rfilepath))
                {
                    throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rfilepath"));
                }
                info = ClassroomFacade.Instance.Lession.UploadClassActivityResource(ClassroomFacade.Instance.ClassRoom.Teacher.UserId, ractivityid, "activity", rfiletype, rstatus, ractivityname, rfilepath);
            }
            else
            {
                info = ClassroomFacade.Instance.Lession.GetAcitivityInfo(ractivityid);
            }
            // The sent state is keyed by the request's ractivityid. The lesson status and current
            // task are keyed by info.pactivityid, which comes from the upload or lookup.
            ClassroomFacade.Instance.Lession.SetPackageSentState(ractivityid, "Sent"); ;
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue(LessonStatusValues.ActivityId, info.pactivityid);
            LessionState.Instance.SetCurrentTask(LessionPreviewType.ClassAcitivity, info.pactivityid);
            // This timestamp is set after the task is registered but before any student receives
            // the activity.
            sendTimeTicks = DateTime.UtcNow.Ticks;
            List<User> students = ClassroomFacade.Instance.ClassRoom.AllStudents;
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Open(students, info.pactivityname);
            // When the check passes, the info goes to all students at once. Otherwise the pushes
            // are throttled.
            var bSendContent = ClassroomFacade.Instance.Lession.CheckActivityDataLength(ractivityid);
            if (bSendContent)
            {
                students.ForEach(s => this.Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.SendClassAcitivity, info));
            }
            else
            {
                for (var i = 0; i < students.Count; i++)
                {
                    // The request thread blocks for 3 seconds before every tenth student. For
                    // example, with 25 students it pauses before indexes 9 and 19, so it waits 6
                    // seconds in total before responding.
                    if ((i + 1) % 10 == 0)
                    {
                        Thread.Sleep(3000);
                    }
                    this.Response.PushDataTo(students[i].ConnectionId, (int)ResponseCommandType.SendClassAcitivity, info);
                }
            }

            // TestId echoes the request id, not info.pactivityid.
            return new ObjectJsonResult(new { MessageResult = 1, TestId = ractivityid });
        }


        public ActionResult EditClassActivity(string ractivityid)
        {
            if (string.IsNullOrWhiteSpace(ractivityid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "ractivityid "));
            }

            // This only reads the activity. No preview page or lesson state is touched.
            ClassAcitivityInfo acitivity = ClassroomFacade.Instance.Lession.GetAcitivityInfo(ractivityid);
            return new ObjectJsonResult(acitivity);
        }


        public ActionResult ReceiveResultOfAcitivity()
        {
            // Closes the statistics page first, so the teacher view stops updating before students
            // are told the activity is over.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Close(true);

            var info = ResourceCulture.Instance.GetString("controller_activity_message_002");

            // 发送通知消息给所有学生端，告诉学生端，课堂活动已经结束，不能再提交了。
            var students = ClassroomFacade.Instance.ClassRoom.AllStudents;
            // The notice carries no payload; only the command type tells clients to stop
            // submitting.
            students.ForEach(s => this.Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.ReceiveActivityResult));

            // 设置发出的学习包完成。
            ClassroomFacade.Instance.Lession.SetSentPackageAsCompleted();
            LessionState.Instance.ClearCurrentTask();
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 提交课堂活动
        /// </summary>
        public ActionResult SubmitAcitivity(string rstudentid, string rfiletype, string rtaskid, string rfilepath)
        {

            // The id checks use message key common_message_001 and the file checks use
            // common_message_003.
            if (string.IsNullOrEmpty(rstudentid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "student ID"));
            }
            if (string.IsNullOrEmpty(rfiletype))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rfiletype"));
            }
            if (string.IsNullOrEmpty(rfilepath))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rfilepath"));
            }
            if (string.IsNullOrEmpty(rtaskid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtaskid"));
            }

            // The statistics page is marked with the student's submission before the upload runs.
            // If UploadActivityResult throws, the page already shows the student as submitted.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Call("Submit", rstudentid);
            ClassroomFacade.Instance.Lession.UploadActivityResult(rstudentid, rfiletype, rtaskid, rfilepath, sendTimeTicks);
            // The teacher gets ptype 6 here, unlike the ptype 3 sent for exam answers.
            this.Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, new { pstudentid = rstudentid, ptype = 6, ptaskid = rtaskid });
            return new BooleanJsonResult(true);
        }

        public ActionResult SendCurrentPage()
        {
            // The assistant page is hidden only around CaptureCurrentPage and shown again right
            // after. The null checks skip both steps when no page is returned.
            IPreviewPage page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.AssistantPage, -1, true);
            if (page != null)
            {
                page.Call("HidePage");
            }
            //课件截取
            ClassAcitivityInfo info = ClassroomFacade.Instance.Lession.CaptureCurrentPage();

            if (page != null)
            {
                page.Call("ShowPage");
            }

            // Unlike StartClassAcitivity, this records the current task only. It sets no package
            // sent state, lesson status value or new sendTimeTicks.
            LessionState.Instance.SetCurrentTask(LessionPreviewType.ClassAcitivity, info.pactivityid);

            var students = ClassroomFacade.Instance.ClassRoom.AllStudents;
            // The statistics page opens with the student list but no title. Every student then
            // receives the captured page at once, with no throttling.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Open(students);
            //发送给所有学生端， 210120：开始课堂活动
            students.ForEach(s => this.Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.SendClassAcitivity, info));
            return new ObjectJsonResult(info);
        }
    }
}
