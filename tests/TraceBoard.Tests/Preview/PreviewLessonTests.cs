using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Controllers;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The pages that show a lesson's students: a lesson of tests/ClassModel's package (张三 stu-1,
    /// 李四 stu-2) with the teacher and 张三 logged on, opened as the controllers open them.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class PreviewLessonTests : IClassFixture<PreviewFixture>, IClassFixture<ClassModelFixture>
    {
        private readonly PreviewHost _host;

        public PreviewLessonTests(PreviewFixture preview, ClassModelFixture classModel)
        {
            _host = preview.Host;
            Facade.Preview.CloseAll();
            classModel.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "", "");
            Facade.UserManagement.OnlineStudentLogOn(21, "10.0.0.21", "pad-1", "zhangsan", "123456", "2.0");
        }

        private static ClassroomFacade Facade
        {
            get { return ClassroomFacade.Instance; }
        }

        [Fact]
        public void The_random_pick_stops_on_an_online_student_and_keeps_the_pick()
        {
            // TimelyQuestionController's Random case, then LessionController.StopRandom.
            TimelyQuestionState.Instance.ClearState();
            TimelyQuestionState.Instance.SetPTimelyQuestionID(Facade.Lession.SaveTimelyQuestionRecord(QuestionAnswerType.Random, "", -1));
            var page = Facade.Preview.GetPage(PreviewType.TimelyTestRandom, -1, true);
            page.Open();
            var form = _host.WaitForForm<TimelyTestRandom>();

            page.Call<string>("OnStop", "");

            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblName").Text == "张三");
            Assert.Equal("stu-1", TimelyQuestionState.Instance.RemarkedStudentId);
            using (var db = new DataContext())
                Assert.Equal("stu-1", db.TimelyQuestionUser.Single(u => u.TimelyQuestionRecordID == TimelyQuestionState.Instance.TimelyQuestionID).UserID);
        }

        [Fact]
        public void The_praise_ranking_lists_the_students_by_their_praises()
        {
            Facade.Preview.GetPage(PreviewType.PriseRankList, -1, true).Open(new List<PriseRankListData>
            {
                new PriseRankListData { StudentID = "stu-2", StudentName = "李四", PriseCount = 3, Ranking = 1 },
                new PriseRankListData { StudentID = "stu-1", StudentName = "张三", PriseCount = 1, Ranking = 2 }
            });
            var form = _host.WaitForForm<PriseRankList>();

            _host.WaitUntil(() => PreviewHost.Find<FlowLayoutPanel>(form, "flpComplete").Controls.OfType<PraiseStudent>().Count() == 2);
            Assert.Equal("李四", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblFirst").Text));
            Assert.Equal("张三", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblSecond").Text));
        }

        [Fact]
        public void The_grading_page_shows_the_students_answer_and_counts_the_flowers()
        {
            string task = Facade.Lession.SaveTimelyQuestionRecord(QuestionAnswerType.TimelyTest, "choice-1", 1);
            Facade.Lession.SaveTimelyQuestionUser("stu-1", task, "B", "");
            var page = Facade.Preview.GetPage(PreviewType.SetScoreV25, -1, true);

            page.Open(LessionPreviewType.TimelyQuestion, Facade.ClassRoom.GetStudent("stu-1"), task);
            var form = _host.WaitForForm<SetScoreV25>();
            Assert.Equal("正在给张三同学评分", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblName").Text));
            Assert.Equal("B", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblAnswer").Text));

            page.Call<int>("SetScore", 100);
            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblXianhua").Text == "1");
        }

        [Fact]
        public void The_grading_page_opens_for_a_student_who_did_not_answer()
        {
            string task = Facade.Lession.SaveTimelyQuestionRecord(QuestionAnswerType.TimelyTest, "choice-1", 1);
            Facade.Lession.SaveTimelyQuestionUser("stu-1", task, "B", "");

            Facade.Preview.GetPage(PreviewType.SetScoreV25, -1, true).Open(LessionPreviewType.TimelyQuestion, Facade.ClassRoom.GetStudent("stu-2"), task);
            var form = _host.WaitForForm<SetScoreV25>();
            Assert.Equal("正在给李四同学评分", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblName").Text));
            Assert.Equal("", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblAnswer").Text));
        }
    }
}
