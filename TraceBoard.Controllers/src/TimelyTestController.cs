/*
 * Runs a classroom quick-question round. The teacher starts a question, students send objective
 * answers or files, and the teacher closes the round, opens the statistics and pages through them.
 * SendTimelyTestFromTeacher stores the new question ID in TimelyQuestionState.Instance.
 * SubmitObjectiveAnswer, SubmitSubjectiveAnswer and StatisticeTimelyTest read that stored ID, so
 * the send must come first. SubmitTimelyTest takes the task ID as an argument instead. Each submit
 * path saves the answer, updates the SubmitStatisticsPage preview through Call("Submit") and may
 * push a StudentFeedback message to the teacher's connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.ConstData.Utility;
using TraceBoard.Models.Enums;
using System.IO;
using TraceBoard.Models.Activities;
using TraceBoard.Internationality;
using WelneZo.LogNumAttribute;
using TraceBoard.Vote;
namespace TraceBoard.Controllers
{
    public class TimelyTestController : ControllerBase
    {
        private static long sendTimeTicks ;
        /// <summary>
        /// Static, so one flag is shared by every controller instance in the process; it is cleared
        /// when a question is sent and set when it is closed.
        /// </summary>
        private static bool _isCollect = false;
        /// <summary>
        /// 教师发送选择 判断
        /// </summary>
        /// <param name="rtype">题类型(1单选2多选3判断6拍照题7录音题)</param>
        /// <param name="rtaskid"></param>
        /// <returns></returns>
        public ActionResult SendTimelyTestFromTeacher(int rtype, string rtaskid)
        {
            // Accepts 1 to 8 inclusive. Values 0 or 9 throw before any classroom state changes,
            // while 4, 5 or 8 pass and end up with an empty task name below.
            if (rtype > 8 || rtype < 1)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            }
            // Reset before the new question is set up, so the shared flag reads false for the
            // whole open round.
            _isCollect = false;
            TimelyTestInfo testinfo = new TimelyTestInfo();
            testinfo.ptype = rtype;
            testinfo.ptaskid = rtaskid;

            #region 设置试题名称
            // The display name goes to the preview page and to the student payload; any type
            // outside these five gets an empty string.
            if (testinfo.ptype == (int)BatchExaminationType.SingleSelect)
            {
                testinfo.ptaskname = "单选题";
            }
            else if (testinfo.ptype == (int)BatchExaminationType.MultipleSelect)
            {
                testinfo.ptaskname = "多选题";
            }
            else if (testinfo.ptype == (int)BatchExaminationType.TrueOrFalse)
            {
                testinfo.ptaskname = "判断题";
            }
            else if (testinfo.ptype == (int)BatchExaminationType.PhotoRecord)
            {
                testinfo.ptaskname = "拍照题";
            }
            else if (testinfo.ptype == (int)BatchExaminationType.AudioRecord)
            {
                testinfo.ptaskname = "录音题";
            }
            else {
                testinfo.ptaskname = "";
            }
            #endregion
            
            //设置课堂当可发送即时提问
            ClassroomFacade.Instance.ClassRoom.BeginTimelyTest();
            //保存提问记录
            string id = ClassroomFacade.Instance.Lession.SaveTimelyQuestionRecord(Models.Enums.QuestionAnswerType.TimelyTest, rtaskid, rtype);
            // Later submit and statistics actions read the current question ID from here, so this
            // must be set before the question is pushed to students, or early answers would be
            // stored against the previous ID.
            TimelyQuestionState.Instance.SetPTimelyQuestionID(id);
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue(LessonStatusValues.TimelyTestingId, id);
            //发送提问
            testinfo.psendtime = DateTime.Now.ToString("HH:mm");
            LessionState.Instance.SetCurrentTask(LessionPreviewType.TimelyTesting, rtaskid);

            #region 开启预览

            List<TraceBoard.Models.Data.User> students = ClassroomFacade.Instance.ClassRoom.AllStudents;
            // The submission statistics page is opened with the whole student roster and the
            // display name; each later submit marks one student on this page through
            // Call("Submit").
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Open(students, testinfo.ptaskname);

            #endregion

            #region 提问信息
            String NoticeInfo = ResourceCulture.Instance.GetString("controller_timelytest_message_001");
            #endregion
            // Every student connection gets the TimelyTesting command with the same payload, and
            // this happens only after the record and current task are saved.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach((s) =>
            {
                Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyTesting, testinfo);
            });
            // Only multiple-select starts the vote controller, although CloseingTimelyTest stops
            // it for every type.
            if (testinfo.ptype == (int)BatchExaminationType.MultipleSelect)
            {
                VoteController.Instance.ChooseStart();
            }
            //记录即时提问
            LogNumAttribute log = new LogNumAttribute();
            log.AppName = "20";//教学活动互动
            log.OnlineValue = "00";//根据不同动作请见业务代码
            log.UIType = "04";//此出理为课堂应用-通用，不变
            // Fun3 and Description are set only for multiple-select, photo and audio;
            // single-select and true/false are logged with just the three common fields.
            if (testinfo.ptype == (int)BatchExaminationType.MultipleSelect)
            {
                log.Fun3 = "03";//反馈-选择
                log.Description = "智动课堂,通用,反馈,选择";
            }
            else if (testinfo.ptype == (int)BatchExaminationType.PhotoRecord)
            {
                log.Fun3 = "01";//反馈-拍照
                log.Description = "智动课堂,通用,反馈,拍照";
            }
            else if (testinfo.ptype == (int)BatchExaminationType.AudioRecord)
            {
                log.Fun3 = "02";//反馈-录音
                log.Description = "智动课堂,通用,反馈,录音";
            }
            //发送记录日志
            ToolsForState.SetLogNumAttribute(log);

            // pcode is 1 on every path that reaches here, and the caller's task ID is echoed back.
            return new ObjectJsonResult(new {pcode = 1,ptaskid = rtaskid });
        }
        /// <summary>
        /// 教师停止提问 选择 判断
        /// </summary>
        /// <returns></returns>
        public ActionResult CloseingTimelyTest()
        {
            _isCollect = true;

            // The statistics preview is closed before the current task is cleared and students are
            // told to stop.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Close(false);
            String NoticeInfo = ResourceCulture.Instance.GetString("controller_timelytest_message_002");


            LessionState.Instance.ClearCurrentTask();

             // Called regardless of the question type.
             VoteController.Instance.ChooseStop();

            // Each student connection gets the close command with no payload; the result is true
            // on every call.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach((s) =>
            {
                Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyTesting_Close);
            });

            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 学生提交 选择 判断
        /// </summary>
        /// <param name="rstudentid">学生ID</param>
        /// <param name="ranswer">答案</param>
        /// <returns></returns>
        public ActionResult SubmitObjectiveAnswer(string rstudentid, string ranswer)
        {

            // Rejects only null or empty IDs, so a whitespace-only ID passes here, unlike
            // SubmitSubjectiveAnswer; ranswer itself is not checked.
            if (rstudentid == "" || rstudentid == null || rstudentid.Equals(""))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            }
            // The record is saved and the preview is updated on every call, even when the answer
            // turns out not to be the student's first.
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(rstudentid, TimelyQuestionState.Instance.TimelyQuestionID, ranswer, "");
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Call<string>("Submit", rstudentid);


            // The returned flag decides whether the teacher gets a feedback push and is also the
            // action's result; a false result still leaves the save and preview update in place.
            bool firstAnswer = ClassroomFacade.Instance.ClassRoom.StudentSubmitAnswer(rstudentid, ranswer, TimelyQuestionState.Instance.TimelyQuestionID);
            if (firstAnswer)
            {
                StudentLessionState stulession = new StudentLessionState();
                stulession.pstudentid = rstudentid;
                // ptype 2 is the same value used by every StudentFeedback payload in this
                // controller.
                stulession.ptype = 2;
                stulession.ptaskid = TimelyQuestionState.Instance.TimelyQuestionID;
               

                Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, stulession);

            }
            return new BooleanJsonResult(firstAnswer);

        }
        /// <summary>
        /// 学生提交 主观 录音 拍照
        /// </summary>
        /// <param name="rstudentid"></param>
        /// <param name="rfiletype"></param>
        /// <param name="rfilepath"></param>
        /// <returns></returns>
        public ActionResult SubmitSubjectiveAnswer(string rstudentid, string rfiletype, string rfilepath)
        {
            // The ID and file type must contain non-whitespace characters, but the path only has
            // to be non-empty; the file's existence is not checked here, unlike in
            // SubmitTimelyTest.
            if (string.IsNullOrWhiteSpace(rstudentid) || string.IsNullOrWhiteSpace(rfiletype))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid and rfiletype "));
            }
            if (string.IsNullOrEmpty(rfilepath))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rfilepath"));
            }
            // The text answer is stored empty and the file path is stored instead, against the
            // question ID held in shared state.
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(rstudentid, TimelyQuestionState.Instance.TimelyQuestionID, "", rfilepath);
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Call<string>("Submit", rstudentid);
           

            ClassroomFacade.Instance.Lession.UploadTimelyTestSubjectAnswer(rstudentid, rfiletype, rfilepath);

            StudentLessionState stulession = new StudentLessionState();
            stulession.pstudentid = rstudentid;
            stulession.ptype = 2;
            stulession.ptaskid = TimelyQuestionState.Instance.TimelyQuestionID;
            

            // Feedback goes to the teacher on every valid call, so repeat submissions from one
            // student each produce a push.
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, stulession);

            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 教师获取统计 选择 判断
        /// </summary>
        /// <returns></returns>
        public ActionResult StatisticeTimelyTest()
        {
            // Reads statistics for the ID stored by the last send; a null result throws before the
            // statistics preview is opened.
            TestingQuestion question = ClassroomFacade.Instance.ClassRoom.GetTeacherTimelyTestStatiStice(TimelyQuestionState.Instance.TimelyQuestionID);
            if (question == null)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("controller_timelytesting_message_001"));
            }
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.TimelyTestingStatistics, -1, true).Open(question);
            return new ObjectJsonResult(question);
        }
        /// <summary>
        /// 课堂提问下一个人 选择 判断
        /// </summary>
        /// <param name="rpage"></param>
        /// <param name="rid"></param>
        /// <returns></returns>
        public ActionResult StatisticeTimelyTestNext(int rpage, string rid)
        {
            // Accepts page values 1 to 3 inclusive; rid must be non-null and non-empty before the
            // preview is advanced.
            if (rpage < 1 || rpage > 3)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rpage "));
            }
            if (rid == null || rid == "" || rid.Equals(""))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            }
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.TimelyTestingStatistics, -1, true).Next(rpage, rid);
            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 学生提交 选择 判断 拍照 录音
        /// 学生回答分为 :拍照，扳书，选择题和判断题
        /// </summary>
        /// <param name="rtaskid">题ID</param>
        /// <param name="rstudentid">学生ID</param>
        /// <param name="ranswer">选择,判断题答案</param>
        /// <param name="rpath">图片地址</param>
        /// <returns></returns>
        public ActionResult SubmitTimelyTest(string rtaskid, string rstudentid, string ranswer, string rpath)
        {
            // Uses the caller's task ID rather than the one held in TimelyQuestionState, so it
            // works independently of the current round.
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtaskid "));

            if (string.IsNullOrEmpty(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));

            //拍照题
            if (!string.IsNullOrEmpty(rpath))
            {
                if (!File.Exists(rpath))
                {
                    throw new InvalidInputParameterException("无效的图片");
                }
                if (File.Exists(rpath))
                {
                    FileInfo info = new FileInfo(rpath);
                    if (info.Length <= 0)
                        throw new InvalidInputParameterException("无效的图片");
                }
            }
            // Saved before the answer is recorded or the statistics are read, so a later
            // statistics failure still leaves this record stored.
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(rstudentid, rtaskid, ranswer, rpath);
            //选择题 判断题 记录答案
            if (!string.IsNullOrEmpty(ranswer))
            {
                ClassroomFacade.Instance.ClassRoom.StudentSubmitAnswer(rstudentid, ranswer, rtaskid);
            }
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Call<string>("Submit", rstudentid);


            TestingQuestion question = null;//返回的题统计信息

            // Statistics are fetched only for an answer with no path. For example, answer "A" with
            // no path fetches them, while "A" with a photo path skips this and leaves pdata unset.
            if (!string.IsNullOrEmpty(ranswer) && (string.IsNullOrEmpty(rpath)))
            {
                question = ClassroomFacade.Instance.ClassRoom.GetTeacherTimelyTestStatiStice(rtaskid);
                if (question == null)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("controller_timelytesting_message_001"));
                }
            }

            StudentLessionState stu = new StudentLessionState();
            stu.pstudentid = rstudentid;
            stu.ptype = 2;
            stu.ptaskid = rtaskid;

            // Uses the same condition as the fetch above, so question is non-null whenever it is
            // read here.
            if (!string.IsNullOrEmpty(ranswer) && (string.IsNullOrEmpty(rpath)))
                stu.pdata = question.panswer;
            //返回前端 标识作用
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, stu);

            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 提交智典 教师PC异常处理
        /// </summary>
        /// <param name="rtaskid"></param>
        /// <param name="rfilepath"></param>
        /// <returns></returns>
        public ActionResult SubmitResultFomrTeacher(string rtaskid, string rfilepath)
        {
            if (string.IsNullOrEmpty(rtaskid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtaskid"));
            }
            if (string.IsNullOrEmpty(rfilepath))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rfilepath"));
            }
            // The file must exist on disk before the image preview opens; the path is not checked
            // for size here.
            if (!File.Exists(rfilepath))
            {
                throw new InvalidInputParameterException("文件路径错误!");
            }
            // Opens the image preview page on the given file with an empty second argument; the
            // result is true on every call that reaches it.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ImagePage, -1, true).Open(rfilepath, "");

            return new BooleanJsonResult(true);
        }
    }
}
