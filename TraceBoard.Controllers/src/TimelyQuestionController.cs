/*
 * Runs in-class quick questions and peer grading over the shared TimelyQuestionState singleton.
 * SendTimelyQuestionFromTeacher branches on the question type. Hand-up without a student,
 * preemptive answer, random pick and point-out each reset the state and store a new question
 * record id, while hand-up with a student picks that student under the current id. Students answer
 * through SubmitResponderFromStudent, where the first accepted answer wins and stops the
 * responder, or through RaiseHandsFromStudent. StudentGrade then fixes the remarked student and
 * asks the others to grade. StudentRate stores each score and saves the running average,
 * CloseingStudentGrade closes the grading panels, and SendStatisticsFromTeacher shows the average
 * and pushes it to the remarked student.
 */
using System;
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Internationality;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Activities;
using WelneZo.LogNumAttribute;

namespace TraceBoard.Controllers
{
    public class TimelyQuestionController : ControllerBase
    {
        #region 程序控制类


        /// <summary>
        /// First sends ReceiveGrade to every student, the same command CloseingStudentGrade uses,
        /// so any grading panel still open from a previous round closes.
        /// </summary>
        public ActionResult StudentGrade(string rmarkstudentid)
        {
            // 关闭老師评分界面
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyQuestion_ReceiveGrade);
            });

            // Without rmarkstudentid the student remarked on so far, read before ClearState empties it.
            if (rmarkstudentid == null)
            {
                rmarkstudentid = TimelyQuestionState.Instance.RemarkedStudentId;
            }
            // After the reset, the remarked id is written back on the following lines so
            // StudentRate, CloseingStudentGrade and SendStatisticsFromTeacher still find it.
            TimelyQuestionState.Instance.ClearState();

            TimelyQuestionRate timeRate = new TimelyQuestionRate();
            TimelyQuestionState.Instance.RemarkedStudentId = rmarkstudentid;
            timeRate.pstudentid = rmarkstudentid;
            // The real name is used both in the teacher prompt and in the payload sent to the
            // graders.
            timeRate.pstudentname = ClassroomFacade.Instance.ClassRoom.GetRealname(timeRate.pstudentid);
            // 老師开启评分界面
            string showStr = string.Format(ResourceCulture.Instance.GetString("controller_timelyquestion_message_001"), timeRate.pstudentname);
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.Prompt, -1, true).Open(showStr);


            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                // The remarked student is skipped so they do not grade themselves; if the id is
                // still null, no student matches it and all students get the request.
                if ( s.UserId != timeRate.pstudentid)
                    Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyQuestion_StudentGrade, timeRate);
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Records one student's score for the remarked student and saves the class average. Both
        /// ids are checked only for null or empty, so whitespace-only ids pass, and rmark must lie
        /// between 0 and 100 inclusive.
        /// </summary>
        public ActionResult StudentRate(string rstudentid, string rmarkstudentid, int rmark)
        {

            if (rstudentid == "" || rstudentid == null || rstudentid.Equals(""))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            }
            if (rmarkstudentid == "" || rmarkstudentid == null || rmarkstudentid.Equals(""))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rmarkstudentid "));
            }
            if (rmark < 0 || rmark > 100)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rmark "));
            }
            // Whether SetScoreOnStudent accepted the score decides only the teacher notification
            // below.
            bool scored = TimelyQuestionState.Instance.SetScoreOnStudent(rstudentid, rmarkstudentid, rmark);
            //更改总分并保存总分
            int average = TimelyQuestionState.Instance.StatisticsAverageScore();

            // The average is recomputed and saved under the current question id on every call,
            // even when the score was not accepted.
            ClassroomFacade.Instance.Lession.SaveTimelyScore(rmarkstudentid, TimelyQuestionState.Instance.TimelyQuestionID, average.ToString());
            if (scored)
            {
                StudentLessionState received = new StudentLessionState();
                received.pstudentid = rstudentid;
                received.ptype = (int)StudentStatusType.学生点评提交;
                Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, received);
            }
            return new BooleanJsonResult(true);
        }


        public TimelyQuestionController()
            : base()
        {
        }


        /// <summary>
        /// 教师端再次点击关闭评分面板
        /// </summary>
        /// <returns></returns>
        public ActionResult CloseingStudentGrade()
        {
            // Closes the grading panel for every student except the remarked one, who never
            // received the grading request from StudentGrade.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                if (TimelyQuestionState.Instance.RemarkedStudentId != s.UserId)
                    Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyQuestion_ReceiveGrade);
            });

            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 教师端打开点评界面并奖励被点评学生
        /// </summary>
        /// <returns></returns>
        public ActionResult SendStatisticsFromTeacher()
        {
            // Relies on a remarked student already being stored, by StudentGrade or an answer
            // flow, because that id is used to look up the student whose name and connection are
            // used below.
            Praise praise = new Praise();

            //老师点击应该给被点评学生奖励
            praise.pstudentid = TimelyQuestionState.Instance.RemarkedStudentId;


            // The mark shown and pushed is the same integer average that StudentRate saves.
            praise.pmark = TimelyQuestionState.Instance.StatisticsAverageScore();
            TraceBoard.Models.Data.User remarkedStudent = ClassroomFacade.Instance.ClassRoom.GetStudent(praise.pstudentid);
            string show = string.Format(ResourceCulture.Instance.GetString("controller_timelyquestion_message_002"), remarkedStudent.UserName);

            //更换老师评分版本为老师点评
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ScorePage, -1, true).Open(show, praise.pmark, remarkedStudent);

            // 对学生进行发送奖励
            Response.PushDataTo(remarkedStudent.ConnectionId, (int)ResponseCommandType.TimelyQuestion_ShowScore, praise);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 教师发送平时测验题目
        /// </summary>
        /// <param name="rtype"></param>
        /// <param name="rstudentid"></param>
        /// <param name="rtaskid"></param>
        /// <returns></returns>
        public ActionResult SendTimelyQuestionFromTeacher(int rtype, string rstudentid, string rtaskid)
        {
            // ptype keeps the raw rtype. A value matching no case changes no state but still
            // returns result 1.
            TimelyQuestion question = new TimelyQuestion();
            question.ptype = rtype;
            QuestionAnswerType qatype = (QuestionAnswerType)rtype;
            switch (qatype)
            {
                case QuestionAnswerType.HandUp:
                    // Without a student id, hand-up opens a new round: it resets the state, stores
                    // a new record with -1 and broadcasts the question. With an id, it picks that
                    // student under the existing question id without resetting, sends the question
                    // only to them, records the success and shows the teacher prompt.
                    if (string.IsNullOrEmpty(rstudentid))
                    {
                        TimelyQuestionState.Instance.ClearState();
                        string timelyid = ClassroomFacade.Instance.Lession.SaveTimelyQuestionRecord(qatype, rtaskid, -1);
                        TimelyQuestionState.Instance.SetPTimelyQuestionID(timelyid);
                        ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                        {
                            Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyQuestion, question);

                        });
                    }
                    else
                    {
                        TimelyQuestionState.Instance.SetRemarkedStudent(rstudentid);
                        question.pstudentid = rstudentid;
                        Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid).ConnectionId, (int)ResponseCommandType.TimelyQuestion, question);
                        ClassroomFacade.Instance.Lession.SaveTimelyQuestionHaveSuccess(rstudentid, TimelyQuestionState.Instance.TimelyQuestionID);
                        string realname = ClassroomFacade.Instance.ClassRoom.GetRealname(rstudentid);
                        string showPreemptiveStr = string.Format(ResourceCulture.Instance.GetString("controller_timelyquestion_message_004"), realname);
                        ClassroomFacade.Instance.Preview.GetPage(PreviewType.Prompt, -1, true).Open(showPreemptiveStr);
                    }
                    break;
                // Preemptive answer resets the state, stores a new record, opens the WPF answer
                // panel, broadcasts the question and then starts the responder, which
                // SubmitResponderFromStudent stops on the first accepted answer.
                case QuestionAnswerType.PreemptiveAnswer:
                    TimelyQuestionState.Instance.ClearState();
                    string timelyidquestion = ClassroomFacade.Instance.Lession.SaveTimelyQuestionRecord(qatype, rtaskid, -1);
                    TimelyQuestionState.Instance.SetPTimelyQuestionID(timelyidquestion);

                    //新打开的是WPF面板
                    ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.PreemptiveAnswer, -1, true).Open(question);
                    // 开始抢答后 对学生进行发送信息
                    ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                    {
                        Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.TimelyQuestion, question);
                    });

                    //启动抢答器
                    VoteController.Instance.PreemptiveAnswerStart();
                    // Tags the state with a usage log attribute for the preemptive-answer tool;
                    // the random branch sets a different Fun3 value for the pick tool.
                    LogNumAttribute attr = new LogNumAttribute
                    {
                        AppName = "20",
                        OnlineValue = "00",
                        UIType = "06",
                        Fun3 = "03",
                        Description = "智动课堂,通用,工具,抢答"
                    };

                    ToolsForState.SetLogNumAttribute(attr);
                    break;
                // Random pick only starts a new record and opens the pick panel; no student is
                // contacted here.
                case QuestionAnswerType.Random:
                    TimelyQuestionState.Instance.ClearState();
                    string timelyidtch = ClassroomFacade.Instance.Lession.SaveTimelyQuestionRecord(qatype, rtaskid, -1);
                    TimelyQuestionState.Instance.SetPTimelyQuestionID(timelyidtch);
                    // 打开抽派面板
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.TimelyTestRandom, -1, true).Open();

                    LogNumAttribute attrs = new LogNumAttribute
                    {
                        AppName = "20",
                        OnlineValue = "00",
                        UIType = "06",
                        Fun3 = "04",
                        Description = "智动课堂,通用,工具,抽选"
                    };

                    ToolsForState.SetLogNumAttribute(attrs);
                    break;
                // The record is saved and the remarked student set before the id check, so a
                // missing id throws only after a new record id has been stored.
                case QuestionAnswerType.PointOut:
                    TimelyQuestionState.Instance.ClearState();
                    string timelyidpls = ClassroomFacade.Instance.Lession.SaveTimelyQuestionRecord(qatype, rtaskid, -1);
                    TimelyQuestionState.Instance.SetPTimelyQuestionID(timelyidpls);
                    TimelyQuestionState.Instance.SetRemarkedStudent(rstudentid);
                    if (string.IsNullOrEmpty(rstudentid))
                    {
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "studentid "));
                    }
                    // The chosen student is registered under the new question id and their
                    // point-out count is increased before the prompt opens.
                    ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(rstudentid, TimelyQuestionState.Instance.TimelyQuestionID,"","");
                    ClassroomFacade.Instance.Lession.IncreaseTimelyQuestionData(rstudentid, qatype);

                      string pstudentname= ClassroomFacade.Instance.ClassRoom.GetRealname(rstudentid);
               
                    // 老師开启评分界面
                    string showPreemptiveStrpls = string.Format(ResourceCulture.Instance.GetString("controller_timelyquestion_message_004"),pstudentname);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.Prompt, -1, true).Open(showPreemptiveStrpls);

                    // The question goes only to the chosen student, not to the whole class.
                    Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid).ConnectionId, (int)ResponseCommandType.TimelyQuestion, question);
                    break;
            }
            // Every question type returns result 1 with the task id echoed back.
            return new ObjectJsonResult(new
            {
                result = 1,
                resultid=rtaskid
            });
        }

        /// <summary>
        /// 学生提交抢答器结果
        /// </summary>
        /// <param name="rstudentid"></param>
        /// <returns></returns>
        public ActionResult SubmitResponderFromStudent(string rstudentid)
        {

            // rstudentid is checked only for null or empty, so whitespace-only ids pass.
            if (rstudentid == null || rstudentid == "" || rstudentid.Equals(""))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            }
            // Every responder submission is registered under the current question id, including
            // late ones that do not win.
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(rstudentid, TimelyQuestionState.Instance.TimelyQuestionID,"","");
            //如果抢答成功，则关闭不再继续抢答
            bool firstToAnswer = TimelyQuestionState.Instance.SetPreemptiveAnswerStudent(rstudentid);
           
            // A student wins only if SetPreemptiveAnswerStudent returns true and no remarked
            // student is set yet, so a hand-up or point-out pick already in place blocks a win.
            if (firstToAnswer&&string.IsNullOrEmpty(TimelyQuestionState.Instance.RemarkedStudentId))
            {
                ClassroomFacade.Instance.Lession.IncreaseTimelyQuestionData(rstudentid, QuestionAnswerType.PreemptiveAnswer);
                TimelyQuestionState.Instance.SetRemarkedStudent(rstudentid);              
                ClassroomFacade.Instance.Lession.SaveTimelyQuestionHaveSuccess(rstudentid, TimelyQuestionState.Instance.TimelyQuestionID);

                //通知教师端抢答情况
                //WPF的开启
                string realname = ClassroomFacade.Instance.ClassRoom.GetRealname(rstudentid);
                // Shows the winner's real name on the WPF answer panel opened by
                // SendTimelyQuestionFromTeacher.
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.PreemptiveAnswer, -1, true).Call<string>("SetStuName",realname);

                TimelyQuestion received = new TimelyQuestion();
                received.pstudentid = rstudentid;
                received.ptype = (int)QuestionAnswerType.PreemptiveAnswer;
                // The same TimelyQuestion object is sent to the teacher, and only then is psuccess
                // set to 1 and the object sent to the winning student.
                Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.PreemptiveAnswerAndHandUpState, received);

                //抢答成功之后，应该把抢答成功的学生ID发送到学生端 让学生端确认 抢答成功
                received.psuccess = 1;
                Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid).ConnectionId, (int)ResponseCommandType.TimelyQuestion, received);

                //抢答成功自动停止抢答器
                VoteController.Instance.PreemptiveAnswerStop();
            }


            // Returns the flag from SetPreemptiveAnswerStudent, which can be true even when the
            // winner branch was skipped because a remarked student already existed.
            return new BooleanJsonResult(firstToAnswer);
        }
        /// <summary>
        /// 学生举手抽派
        /// </summary>
        /// <param name="rstudentid"></param>
        /// <returns></returns>
        public ActionResult RaiseHandsFromStudent(string rstudentid)
        {
            // rstudentid is checked only for null or empty, so whitespace-only ids pass.
            if (rstudentid == null || rstudentid == "" || rstudentid.Equals(""))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            }
            // Each call increases the hand-up count and registers the student again, so repeated
            // hand raises are counted each time.
            ClassroomFacade.Instance.Lession.IncreaseTimelyQuestionData(rstudentid, QuestionAnswerType.HandUp);
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(rstudentid,TimelyQuestionState.Instance.TimelyQuestionID,"","");

            TimelyQuestion received = new TimelyQuestion();
            received.pstudentid = rstudentid;
            received.ptype = (int)QuestionAnswerType.HandUp;
            // The teacher receives the student id with the HandUp type and can then pick that
            // student through SendTimelyQuestionFromTeacher with rstudentid set.
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.PreemptiveAnswerAndHandUpState, received);
            return new BooleanJsonResult(true);
        }
        #endregion
    }
}
