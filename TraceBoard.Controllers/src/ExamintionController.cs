/*
 * Runs a test paper through its lifecycle in the classroom. It sends the paper, collects student
 * answers, closes the paper and opens statistics and analysis views on the teacher's preview.
 * SendExamintionFromTeacher pushes the paper to students, stamps the static sendTimeTicks and
 * clears isExamEnd. ClosingPapers sets isExamEnd, and SubmitAnswerFromStudent passes both values
 * with every upload, so answers are judged against the latest send and close. Work for the
 * statistics service and preview pages runs through Rx Observable.Start on a background scheduler,
 * so those requests return before that work finishes. OpenExamService and CloseExamService toggle
 * courseware off and on around the exam service page.
 */
using System.Reactive.Linq;
namespace TraceBoard.Controllers
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using WelneZo.LogNumAttribute;
    using TraceBoard.Core.JController;
    using TraceBoard.Internationality;
    using TraceBoard.Models;
    using TraceBoard.Models.Activities;
    using TraceBoard.Models.ConstData.Utility;
    using TraceBoard.Models.Data;
    using TraceBoard.Models.Enums;
    using TraceBoard.Models.Exceptions;
    using TraceBoard.Models.Objects;
    using TraceBoard.Models.Objects.NewExamAnswerFormat;
    using TraceBoard.Models.Objects.NewExamFormat;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    public class ExamintionController : LogNumControllerBase
    {
        //是不是测验结束的标志
        private static bool isExamEnd = false;

        /// <summary>
        /// UTC ticks of the last SendExamintionFromTeacher call. This field is separate from the
        /// one in ClassAcitivityController.
        /// </summary>
        private static long sendTimeTicks;

        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "03", Fun3 = "02", Fun4 = "01", Description = "智动课堂,通用,上课功能,学生活动,测验下发")]
        public ActionResult SendExamintionFromTeacher(string rtestid)
        {

            if (string.IsNullOrEmpty(rtestid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtestid"));
            }
            // The flag is cleared before anything is sent, so answers to the new paper are not
            // treated as arriving after close.
            isExamEnd = false;

            string examUrl = ClassroomFacade.Instance.Lession.GetExamintionUrl(rtestid);
            StudentExamintionContentNew examContent = ClassroomFacade.Instance.Lession.GetExamintionContent(rtestid);

            ClassroomFacade.Instance.Lession.SetPackageSentState(rtestid, "Sent"); ;
            LessionState.Instance.SetCurrentTask(LessionPreviewType.Examination, rtestid);



            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue(LessonStatusValues.ExaminationId, rtestid);

            // Each student receives the test id, the URL and the paper name. The name falls back
            // to an empty string when no content was found.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => this.Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.LessionExamination, new { TestId = rtestid, Title = examContent == null ? string.Empty : examContent.paname, Url = examUrl }));

            string info = ResourceCulture.Instance.GetString("controller_examination_message_001");

            sendTimeTicks = System.DateTime.UtcNow.Ticks;


            // Observable.Start begins the action right away on a background scheduler without a
            // subscriber. The JSON result below does not wait for it, and any exception thrown
            // inside it is not seen by this request.
            Observable.Start(() =>
            {

                List<object> studentinfo = new List<object>();

                foreach (var v in ClassroomFacade.Instance.ClassRoom.AllStudents)
                {
                    studentinfo.Add(new
                    {
                        studentid = v.UserId,
                        studentname = v.UserName,
                        gender = v.Gender,
                        photourl = v.PhotoCloudPath == null ? "" : v.PhotoCloudPath
                    });
                }


                dynamic data = new
                {
                    paper = examContent,
                    students = studentinfo
                };
                // The paper's own uuid is preferred as the statistics key. When content is null,
                // the key falls back to rtestid, and the same key opens the exam service page. The
                // status time is local DateTime.Now, while sendTimeTicks above is UTC.
                string paperId = examContent == null ? rtestid : examContent.pauuid;
                ClassroomFacade.Instance.StatisticsService.SendStatus(paperId, StatusType.Send, System.DateTime.Now, data);

                // Courseware stays disabled until ClosingPapers or CloseExamService enables it
                // again.
                ClassroomFacade.Instance.Preview.EnableCourseware(false);
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationService, -1, true).Open(paperId, StatisticsServicePageType.QuestionAccuracyChart);
            });


            return new ObjectJsonResult(new { MessageResult = 1, TestId = rtestid });


        }


        public ActionResult ClosingPapers()
        {

            // Students are told to close the paper before the teacher views change.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => this.Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.LessionExamination_Close));

            string info = ResourceCulture.Instance.GetString("controller_examination_message_002");

            // Closing the exam service page and re-enabling courseware run in the background.
            // isExamEnd is set right after on this thread, so it may be true before that work has
            // run.
            Observable.Start(() =>
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationService, -1, true).Close(true);
                ClassroomFacade.Instance.Preview.EnableCourseware(true);
            });
            isExamEnd = true;

            ClassroomFacade.Instance.Lession.SetSentPackageAsCompleted();
            LessionState.Instance.ClearCurrentTask();


            return new BooleanJsonResult(true);
        }

        public ActionResult SubmitAnswerFromStudent(string anuuid, string anstuid, string aname, string andesignscore, string angetscore, long anstartime, long anendtime, Answer[] ans)
        {
            //验证
            if (string.IsNullOrWhiteSpace(anuuid) || string.IsNullOrWhiteSpace(anstuid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "anuuid or anstuid"));
            }
            try
            {
                // The submitted anuuid is mapped to the stored one for the answer record. The
                // original anuuid is still passed to the upload and sent to the teacher as the
                // task id.
                string reId = ClassroomFacade.Instance.Lession.GetOriAnuuid(anuuid);
                StudentExamintionAnswerNew examAnswer = new StudentExamintionAnswerNew();
                examAnswer.anuuid = reId;
                examAnswer.anstuid = anstuid;
                // The stored name comes from the user record for anstuid.
                examAnswer.aname = ClassroomFacade.Instance.UserManagement.GetUser(anstuid).UserName;
                examAnswer.andesignscore = andesignscore;
                examAnswer.angetscore = angetscore;
                examAnswer.anstartime = anstartime;
                examAnswer.anendtime = anendtime;
                examAnswer.ans = new List<Answer>();
                // A null ans array throws here and is rethrown below as ClassModelException.
                for (var i = 0; i < ans.Length; i++)
                {
                    examAnswer.ans.Add(ans[i]);
                }
                // calculate the questions
                ClassroomFacade.Instance.Lession.UploadExaminationAnswer(examAnswer, isExamEnd, sendTimeTicks, anuuid);

                //通知教师端，这个学生已经转交卷子了
                StudentLessionState state = new StudentLessionState();
                state.pstudentid = anstuid;
                state.ptype = 3;//type =3 （考试下发）
                state.ptaskid = anuuid;
                this.Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, state);
            }
            catch (System.Exception ex)
            {
                // Any failure in the block, including a user lookup or upload error, becomes a
                // ClassModelException that keeps only the original message.
                throw new ClassModelException(ex.Message);
            }
            return new BooleanJsonResult(true);
        }


        public ActionResult AddUpExam(string rtestid)
        {
            if (string.IsNullOrEmpty(rtestid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "Examination ID"));
            }

            // A null result means no statistics exist for this test, and it is reported with a
            // localized error instead of opening the page.
            ExamintionStatistics examinationStatisticsInfo = ClassroomFacade.Instance.ClassRoom.GetExamintionStatistics(rtestid);


            if (examinationStatisticsInfo == null)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("controller_examination_message_003"));
            }
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationStatistics, -1, true).Open(examinationStatisticsInfo);
            return new ObjectJsonResult(examinationStatisticsInfo);
        }

        //设为下一题
        public ActionResult AddUpExamNext(string rtestid, int rpage, string rid)
        {
            // rpage and rid are passed to the statistics page as given. rtestid is not read.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationStatistics, -1, true).Next(rpage, rid);
            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 参考类型=1(rtype);=1打开实时分析服务
        /// 参考类型=2(rtype),需要传入roptionkey，rquestionid=2打开单题正确率统计服务,roptionkey:选项名称，小题选择某项选项，显示谁比较多，rquestionid：选项所属题目的id
        /// 参考类型=5(rtype),需要传入ruserid，rquestionid=5打开流失用户明细页面,ruserid：当前人id，rquestionid：选项所属题目的id
        /// </summary>
        public ActionResult OpenExamService(string rtestid, int rtype, string rquestionid, string ruserid, string roptionkey)
        {
            //验证数据
            if (rtype < 1 || rtype > 6)
            {
                // rtype is cast to StatisticsServicePageType below, so only values 1 to 6 get that
                // far.
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), " rtype"));
            }
            if (string.IsNullOrEmpty(rtestid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), " rtestid"));
            }

            // Courseware is disabled before the service page opens, and CloseExamService enables
            // it again.
            ClassroomFacade.Instance.Preview.EnableCourseware(false);
            // Only some page types use the question, user and option fields, as the summary
            // describes. The others receive whatever the caller sent.
            UserQuestionOption userQuestionOption = new UserQuestionOption();

            userQuestionOption.QuestionId = rquestionid;
            userQuestionOption.UserId = ruserid;
            userQuestionOption.OptionKey = roptionkey;
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationService, -1, true).Open(rtestid, userQuestionOption, (StatisticsServicePageType)rtype);


            // The log attribute is built at run time because Fun3 and Description depend on rtype.
            // For rtype values outside the four branches, those two properties keep their
            // defaults.
            LogNumAttribute nLog = new LogNumAttribute();
            nLog.AppName = "20";
            nLog.OnlineValue = "00";
            nLog.UIType = "07";

            if (rtype == (int)StatisticsServicePageType.PaperAccuracyChart)
            {
                nLog.Fun3 = "01";
                nLog.Description = "智动课堂,通用,学情分析,题目正确率";
            }
            else if (rtype == (int)StatisticsServicePageType.SPChart)
            {
                nLog.Fun3 = "02";
                nLog.Description = "智动课堂,通用,学情分析,实时分析";
            }
            else if (rtype == (int)StatisticsServicePageType.ScoreChart)
            {
                nLog.Fun3 = "03";
                nLog.Description = "智动课堂,通用,学情分析,成绩分析";
            }
            else if (rtype == (int)StatisticsServicePageType.ProcessChart)
            {
                nLog.Fun3 = "04";
                nLog.Description = "智动课堂,通用,学情分析,过程分析";
            }
            ToolsForState.SetLogNumAttribute(nLog);


            return new BooleanJsonResult(true);
        }

        public ActionResult CloseExamService()
        {
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationService, -1, true).Close(true);
            ClassroomFacade.Instance.Preview.EnableCourseware(true);
            return new BooleanJsonResult(true);
        }



        public ActionResult ShowTeacherTaskExam(string rtestid, string rquestionid)
        {
            if (string.IsNullOrWhiteSpace(rtestid) || string.IsNullOrWhiteSpace(rquestionid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtestid or rquestionid"));
            }

            // The whole paper content is opened on the teacher task page, focused on rquestionid.
            var examContent = ClassroomFacade.Instance.Lession.GetExamintionContent(rtestid);

            ClassroomFacade.Instance.Preview.GetPage(PreviewType.TeacherTaskExamPage, -1, true).Open(examContent, rquestionid);
            return new BooleanJsonResult(true);
        }

        public ActionResult SendTeacherTaskExam(string rtestid)
        {
            if (string.IsNullOrWhiteSpace(rtestid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtestid "));
            }

            // This repeats the statistics upload from SendExamintionFromTeacher. It builds the
            // roster from AllTypeStudents rather than AllStudents, and it pushes nothing to
            // students. It also sets no lesson state, send time or isExamEnd.
            StudentExamintionContentNew examContent = ClassroomFacade.Instance.Lession.GetExamintionContent(rtestid);

            Observable.Start(() =>
            {

                List<object> studentinfo = new List<object>();

                foreach (var v in ClassroomFacade.Instance.ClassRoom.AllTypeStudents)
                {
                    studentinfo.Add(new
                    {
                        studentid = v.UserId,
                        studentname = v.UserName,
                        gender = v.Gender,
                        photourl = v.PhotoCloudPath == null ? "" : v.PhotoCloudPath
                    });
                }


                dynamic data = new
                {
                    paper = examContent,
                    students = studentinfo
                };
                ClassroomFacade.Instance.StatisticsService.SendStatus(examContent == null ? rtestid : examContent.pauuid, StatusType.Send, System.DateTime.Now, data);
            });





            return new ObjectJsonResult(new { MessageResult = 1, TestId = rtestid });


        }


        public ActionResult ShowTeacherExamStatis(string rtestid, string rquestionid)
        {
            // Both parameters are ignored, and the page computes statistics from what it already
            // shows.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.TeacherTaskExamPage, -1, true).Statis();
            return new BooleanJsonResult(true);
        }


        public ActionResult CloseTeacherExamStatis()
        {
            return new BooleanJsonResult(true);
        }
    }

}
