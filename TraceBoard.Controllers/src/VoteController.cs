/*
 * Runs handheld voting devices in two classroom modes through one shared controller. Each Start
 * method closes and reopens the device and registers its own callback, so only one mode listens at
 * a time, and the matching Stop method closes the device. Each callback maps a card id to a user,
 * records the press in the lesson, updates a preview page and messages the teacher. In buzz-in
 * mode it also messages the winning student. Both callbacks read the current question id from
 * TimelyQuestionState when a press arrives.
 */
using TraceBoard.Models.Activities;
using TraceBoard.Core;
using TraceBoard.Models.Objects;
using TraceBoard.Models;

namespace TraceBoard.Controllers
{
    public class VoteController
    {
        /// <summary>
        /// Private, so Instance is the only way to obtain a controller.
        /// </summary>
        VoteController()
        {

        }
        private static VoteController _instance;
        public static VoteController Instance
        {
            get
            {
                // The instance is created on first access and reused after that.
                if (_instance == null)
                {
                    _instance = new VoteController();
                }

                return _instance;
            }
        }

        #region 抢答 函数

        /// <summary>
        /// 抢答开始
        /// </summary>
        public void PreemptiveAnswerStart()
        {
            // Closing first ends any session still open from either mode before the device is
            // reopened.
            TraceBoard.Vote.VoteOperator.Instance.CloseDevice();
            TraceBoard.Vote.VoteOperator.Instance.OpenDevice();
            TraceBoard.Vote.VoteOperator.Instance.SetCallBackDelegate(PreemptiveAnswerCallbackFun);
        }

        /// <summary>
        /// 抢答结束
        /// </summary>
        public void PreemptiveAnswerStop()
        {
            TraceBoard.Vote.VoteOperator.Instance.CloseDevice();
        }

        /// <summary>
        /// 抢答 回调函数
        /// </summary>
        void PreemptiveAnswerCallbackFun(string cardid, string answer)
        {
            string studentid = string.Empty;
            // Presses from cards that map to no user are ignored.
            var user = ClassroomFacade.Instance.UserManagement.GetUserByVoteid(cardid);
            if (user == null)
                return;

            studentid = user.UserId;
            // Every recognised press is logged with empty answer fields, even one that does not
            // win.
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(studentid, TimelyQuestionState.Instance.TimelyQuestionID, "", "");

            var firstToAnswer = TimelyQuestionState.Instance.SetPreemptiveAnswerStudent(studentid);
            // A student is credited only when SetPreemptiveAnswerStudent accepts them and no
            // student has been marked yet. SetRemarkedStudent then fills that slot, so later
            // presses are only logged.
            if (firstToAnswer && string.IsNullOrEmpty(TimelyQuestionState.Instance.RemarkedStudentId))
            {
                ClassroomFacade.Instance.Lession.IncreaseTimelyQuestionData(studentid, Models.Enums.QuestionAnswerType.PreemptiveAnswer);
                TimelyQuestionState.Instance.SetRemarkedStudent(studentid);
                ClassroomFacade.Instance.Lession.SaveTimelyQuestionHaveSuccess(studentid, TimelyQuestionState.Instance.TimelyQuestionID);

                string realname = ClassroomFacade.Instance.ClassRoom.GetRealname(studentid);
                TimelyQuestion q = new TimelyQuestion();
                q.pstudentid = studentid;
                q.ptype = (int)Models.Enums.QuestionAnswerType.PreemptiveAnswer;
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.PreemptiveAnswer, -1, true).Call("SetStuName", realname);

                JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)Models.Enums.ResponseCommandType.PreemptiveAnswerAndHandUpState, q);

                //设置抢答成功
                q.psuccess = 1;
                // The same q object was sent to the teacher before psuccess was set. Setting the
                // flag any earlier would also send it to the teacher.
                JApplication.Current.JServer.SendTo(user.ConnectionId, (int)Models.Enums.ResponseCommandType.TimelyQuestion, q);

                // Closing the device ends the round after the first credited press.
                this.PreemptiveAnswerStop();
            }

        }

        #endregion 抢答


        #region 抢答器作答 函数

        /// <summary>
        /// 抢答器作答开始
        /// </summary>
        public void ChooseStart()
        {
            TraceBoard.Vote.VoteOperator.Instance.CloseDevice();
            TraceBoard.Vote.VoteOperator.Instance.OpenDevice();
            TraceBoard.Vote.VoteOperator.Instance.SetCallBackDelegate(ChooseCallbackFun);
        }

        /// <summary>
        /// 抢答器作答结束
        /// </summary>
        public void ChooseStop()
        {
            TraceBoard.Vote.VoteOperator.Instance.CloseDevice();
        }

        /// <summary>
        /// 抢答器作答 回调函数
        /// </summary>
        void ChooseCallbackFun(string cardid, string answer)
        {
            string studentid = string.Empty;
            var user = ClassroomFacade.Instance.UserManagement.GetUserByVoteid(cardid);
            if (user == null)
                return;

            studentid = user.UserId;
            // Unlike buzz-in mode, the pressed answer is stored with each press.
            ClassroomFacade.Instance.Lession.SaveTimelyQuestionUser(studentid, TimelyQuestionState.Instance.TimelyQuestionID, answer, "");

            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage, -1, true).Call("Submit", studentid);

            // The device stays open so every student can answer. The teacher is notified only when
            // StudentSubmitAnswer returns true.
            bool firstAnswer = ClassroomFacade.Instance.ClassRoom.StudentSubmitAnswer(studentid, answer, TimelyQuestionState.Instance.TimelyQuestionID);
            if (firstAnswer)
            {
                StudentLessionState state = new StudentLessionState();
                state.pstudentid = studentid;
                state.ptype = 2;
                state.ptaskid = TimelyQuestionState.Instance.TimelyQuestionID;

                JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)Models.Enums.ResponseCommandType.StudentFeedback, state);
            }

        }

        #endregion 抢答器作答
    }
}
