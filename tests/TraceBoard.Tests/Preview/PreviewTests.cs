using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json.Linq;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Forms.V23;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Models.Preview.TeacherExam;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The preview activity from the tests' App.config (previewactivity), its UI host set as the
    /// tray form sets it, and a class directory of its own.
    /// </summary>
    public class PreviewFixture : IDisposable
    {
        public PreviewFixture()
        {
            ClassConfig.Instance.ClassDir = Path.Combine(Path.GetTempPath(), "preview-" + Guid.NewGuid().ToString("N"));
            Host = PreviewHost.Shared;
            ClassroomFacade.Instance.SetMainUI(Host);
        }

        public PreviewHost Host { get; private set; }

        public void Dispose()
        {
            ClassroomFacade.Instance.Preview.CloseAll();
        }
    }

    /// <summary>
    /// Pages opened as the controllers and the tray form open them,
    /// ClassroomFacade.Instance.Preview.GetPage(type).Open(args), under Xvfb (one screen, index 0).
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class PreviewTests : IClassFixture<PreviewFixture>
    {
        private readonly PreviewHost _host;

        public PreviewTests(PreviewFixture fixture)
        {
            _host = fixture.Host;
            Preview.CloseAll();
        }

        private static IPreviewActivity Preview
        {
            get { return ClassroomFacade.Instance.Preview; }
        }

        private static List<User> Students()
        {
            return new List<User>
            {
                new User { UserId = "stu-1", UserName = "张三", Gender = 1 },
                new User { UserId = "stu-2", UserName = "李四", Gender = 0 }
            };
        }

        private Series ChartSeries(Form form)
        {
            return _host.OnUi(() => FindChart(form).Series.Single());
        }

        private static Chart FindChart(Control control)
        {
            return control as Chart ?? control.Controls.Cast<Control>().Select(FindChart).FirstOrDefault(c => c != null);
        }

        private static string[] Labels(Series series)
        {
            return series.Points.Select(p => (p.AxisLabel ?? "") + "=" + p.Label).ToArray();
        }

        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void The_registry_finds_a_page_again_and_moves_it_to_another_screen()
        {
            var page = Preview.GetPage(PreviewType.StudentGroup, 0);
            Assert.IsType<GroupPreviewPage>(page);
            Assert.Same(page, Preview.GetPage(PreviewType.StudentGroup, 0));

            var removedOn = new List<int>();
            page.PageObjectRemoved += (sender, e) => removedOn.Add(e.ScreenIndex);
            Preview.MovePage(PreviewType.StudentGroup, 0, 1);

            Assert.Equal(1, page.ScreenIndex);
            Assert.Equal(new[] { 1 }, removedOn);
            Assert.Same(page, Preview.GetPage(PreviewType.StudentGroup, 1, false));
            Assert.Null(Preview.GetPage(PreviewType.StudentGroup, 0, false));

            Preview.RemovePage(PreviewType.StudentGroup, 1);
            Assert.NotSame(page, Preview.GetPage(PreviewType.StudentGroup, 1));
        }

        [Fact]
        public void Returning_to_the_courseware_closes_every_page_but_the_courseware_and_the_assistant()
        {
            var closed = new List<PreviewType>();
            foreach (var type in new[] { PreviewType.AssistantPage, PreviewType.StudentGroup, PreviewType.ScorePage, PreviewType.ImagePage })
                Preview.GetPage(type, 0).Closed += (sender, e) => closed.Add(type);

            Preview.ReturnCourseware();

            Assert.Equal(new[] { PreviewType.ImagePage, PreviewType.ScorePage, PreviewType.StudentGroup }, closed.ToArray());
        }

        [Fact]
        public void The_exam_statistics_chart_each_questions_right_rate_then_one_questions_answers()
        {
            var statistics = new ExamintionStatistics
            {
                phomework = new List<ExaminationQuestion>
                {
                    new ExaminationQuestion { pquestionid = "q1", pquestion = "1", prightscale = 75, panswer = new List<ExaminationAnswer>
                    {
                        new ExaminationAnswer { pcontent = "A", pcontent_text = "A", pscale = 75 },
                        new ExaminationAnswer { pcontent = "B", pcontent_text = "B", pscale = 25 }
                    } },
                    new ExaminationQuestion { pquestionid = "q2", pquestion = "2", prightscale = 50, panswer = new List<ExaminationAnswer>() }
                }
            };
            var page = Preview.GetPage(PreviewType.ExaminationStatistics, 0);
            page.Open(statistics);
            var form = _host.WaitForForm<StatisticsForm>();
            Assert.Equal(new[] { "2=50%", "1=75%" }, Labels(ChartSeries(form)));

            page.Next(1, "q1");
            _host.WaitUntil(() => FindChart(form).Series.Single().Points.Count == 2 && FindChart(form).Series.Single().Points[0].AxisLabel == "B");
            Assert.Equal(new[] { "B=25%", "A=75%" }, Labels(ChartSeries(form)));

            page.Close(false);
            _host.WaitUntil(() => form.IsDisposed);
        }

        [Fact]
        public void The_timed_test_and_homework_statistics_chart_their_answers()
        {
            Preview.GetPage(PreviewType.TimelyTestingStatistics, 0).Open(new TestingQuestion
            {
                panswer = new List<TestingAnswer> { new TestingAnswer { pcontent = "对", pscale = 60 }, new TestingAnswer { pcontent = "错", pscale = 40 } }
            });
            var form = _host.WaitForForm<StatisticsForm>();
            Assert.Equal(new[] { "错=40%", "对=60%" }, Labels(ChartSeries(form)));
            Preview.GetPage(PreviewType.TimelyTestingStatistics, 0).Close(false);
            _host.WaitUntil(() => form.IsDisposed);

            var homework = Preview.GetPage(PreviewType.HomeworkStatistics, 0);
            homework.Open(new HomeworkStatistic
            {
                phomework = new List<Question> { new Question { pquestionid = "h1", pquestion = "1", prightscale = 80, panswer = new List<QuestionAnswer>
                {
                    new QuestionAnswer { pcontent = "C", pcontent_text = "C", pscale = 80 }
                } } }
            });
            form = _host.WaitForForm<StatisticsForm>();
            Assert.Equal(new[] { "1=80%" }, Labels(ChartSeries(form)));
            homework.Next(1, "h1");
            _host.WaitUntil(() => FindChart(form).Series.Single().Points[0].AxisLabel == "C");
            Assert.Equal(new[] { "C=80%" }, Labels(ChartSeries(form)));
        }

        [Fact]
        public void The_submission_ranking_counts_the_students_who_handed_in()
        {
            var page = Preview.GetPage(PreviewType.SubmitStatisticsPage, 0);
            page.Open(Students(), "作业");
            var form = _host.WaitForForm<SubmitStatisticsFormNew>();
            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblCount").Text == "0/2");
            Assert.Equal("作业实时提交统计", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblTitle").Text));

            page.Call("Submit", "stu-2");

            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblCount").Text == "1/2");
            var first = _host.OnUi(() => PreviewHost.Find<FlowLayoutPanel>(form, "flpComplete").Controls.OfType<SubmitStudent>().First().StuID);
            Assert.Equal("stu-2", first);
        }

        [Fact]
        public void A_submission_right_after_the_ranking_opens_is_counted()
        {
            var page = Preview.GetPage(PreviewType.SubmitStatisticsPage, 0);
            page.Open(Students(), "作业");
            page.Call("Submit", "stu-2");

            var form = _host.WaitForForm<SubmitStatisticsFormNew>();
            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblCount").Text == "1/2");
        }

        [Fact]
        public void The_groups_page_moves_a_student_into_a_group_and_adds_ungrouped_ones()
        {
            var page = Preview.GetPage(PreviewType.StudentGroup, 0);
            var groups = new PGroupInfo { pgroupinfo = new List<PGroup> { new PGroup { pgroup = "1", pgroupname = "第一组" }, new PGroup { pgroup = "2", pgroupname = "第二组" } } };
            page.Open(groups, Students());
            var form = _host.WaitForForm<TraceBoard.Models.Preview.Pages.Forms.V25.Group>();
            Func<string[]> ungrouped = () => _host.OnUi(() => PreviewHost.Find<FlowLayoutPanel>(form, "flpUngroup").Controls.OfType<StudentImage>().Select(s => (string)s.Tag).ToArray());
            Func<string, string[]> members = id => _host.OnUi(() => PreviewHost.Find<FlowLayoutPanel>(form, "flpMain").Controls.OfType<GroupStudent>()
                .Single(g => g.GroupID == id).Controls.Find("flpStudents", true).Single().Controls.OfType<StudentImage>().Select(s => (string)s.Tag).ToArray());
            Assert.Equal(new[] { "stu-1", "stu-2" }, ungrouped());

            // GroupController's order: group, student, name.
            page.Call("AddStudent", new[] { "2", "stu-1", "张三" });
            _host.WaitUntil(() => members("2").Length == 1);
            Assert.Equal(new[] { "stu-1" }, members("2"));
            Assert.Equal(new[] { "stu-2" }, ungrouped());

            page.Call("AddUngroupStudent", new[] { "stu-3", "王五" });
            _host.WaitUntil(() => ungrouped().Length == 2);
            Assert.Equal(new[] { "stu-2", "stu-3" }, ungrouped());
        }

        [Fact]
        public void The_group_praise_ranking_charts_each_groups_praises()
        {
            Preview.GetPage(PreviewType.GroupPriseRankList, 0).Open(new Dictionary<string, int> { { "第一组", 5 }, { "第二组", 2 } });
            var form = _host.WaitForForm<GroupPriseRankListForm>();
            Assert.Equal(new[] { "第一组=5", "第二组=2" }, Labels(ChartSeries(form)));
        }

        [Fact]
        public void The_score_page_shows_the_comment_and_closes_itself()
        {
            var page = Preview.GetPage(PreviewType.ScorePage, 0);
            var closed = false;
            page.Closed += (sender, e) => closed = true;
            page.Open("回答得很好", 3);
            var form = _host.WaitForForm<ScoreForm23>();
            // The score style (ClassConfig.UIStyle) writes the score after the comment.
            Assert.Equal("回答得很好3", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblMessage").Text));
            _host.WaitUntil(() => closed && !form.Visible);
        }

        [Fact]
        public void The_score_page_shows_the_students_photo_after_a_score_without_one()
        {
            var page = Preview.GetPage(PreviewType.ScorePage, 0);
            page.Open("回答得很好", 3);
            var form = _host.WaitForForm<ScoreForm23>();
            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblMessage").Text == "回答得很好3");

            // The same form is reused for the next score, which names a student.
            page.Open("回答正确", 4, Students()[0]);
            _host.WaitUntil(() => PreviewHost.Find<Label>(form, "lblMessage").Text == "回答正确4");
            Assert.Equal(new Size(200, 200), _host.OnUi(() => PreviewHost.Find<PictureBox>(form, "picPhoto").Size));
        }

        [Fact]
        public void A_reopened_page_hands_out_the_handle_of_its_new_form()
        {
            var page = Preview.GetPage(PreviewType.SubmitStatisticsPage, 0);
            page.Open(Students(), "作业");
            var first = _host.WaitForForm<SubmitStatisticsFormNew>();
            Assert.Equal(_host.OnUi(() => first.Handle), _host.OnUi(() => page.PageHandle));

            page.Close(false);
            _host.WaitUntil(() => first.IsDisposed);
            page.Open(Students(), "作业");
            var second = _host.WaitFor(() => Application.OpenForms.OfType<SubmitStatisticsFormNew>().FirstOrDefault(f => f.Visible && f != first));

            Assert.Equal(_host.OnUi(() => second.Handle), _host.OnUi(() => page.PageHandle));
        }

        [Fact]
        public void The_image_view_zooms_and_turns_the_students_picture()
        {
            string file = Path.Combine(ClassConfig.Instance.ClassDir, "answer.png");
            Directory.CreateDirectory(ClassConfig.Instance.ClassDir);
            using (var picture = new Bitmap(200, 100))
                picture.Save(file, ImageFormat.Png);

            Preview.GetPage(PreviewType.ImagePage, 0).Open(file, "张三");
            var form = _host.WaitForForm<ImageForm>();
            Assert.Equal("张三", _host.OnUi(() => PreviewHost.Find<Label>(form, "lblName").Text));
            var size = _host.OnUi(() => form.Image.Size);
            Assert.Equal(2 * size.Height, size.Width);

            _host.OnUi(() => { Click(PreviewHost.Find<PictureBox>(form, "picRight")); return form; });
            Assert.Equal(new Size(size.Height, size.Width), _host.OnUi(() => form.Image.Size));

            var zoomBox = _host.OnUi(() => PreviewHost.Find<WinControls.picBox>(form, "picBox"));
            var zoom = _host.OnUi(() => zoomBox.CurrentZoom);
            _host.OnUi(() => { Click(PreviewHost.Find<PictureBox>(form, "picBigger")); return form; });
            Assert.Equal(zoom + 1f, _host.OnUi(() => zoomBox.CurrentZoom));
        }

        [Fact]
        public void The_message_box_answers_ok()
        {
            var result = _host.OnUi(() =>
            {
                var box = new PreviewMessageBox();
                box.Shown += (sender, e) => PreviewHost.Find<Button>(box, "btnOK").PerformClick();
                return (object)box.ShowMessage("确定下课？", MessageBoxButtons.OKCancel);
            });
            Assert.Equal(DialogResult.OK, result);
        }

        [Fact]
        public void The_class_assistant_writes_the_join_code_and_shows_it_as_a_QR_code()
        {
            Preview.GetPage(PreviewType.AssistantPage, 0).Open();
            var form = _host.WaitForForm<AssistantForm>();
            var coder = PreviewHost.Find<PictureBox>(form, "picCoder");
            _host.WaitUntil(() => coder.Visible);

            var code = JObject.Parse(File.ReadAllText(Path.Combine(ClassConfig.Instance.ClassDir, "qrcode", "code.txt")));
            Assert.Equal("127.0.0.1", (string)code["pip"]);
            Assert.Equal("TraceClassTest", (string)code["pservername"]);

            _host.BeginInvoke(new MethodInvoker(() => Click(coder)));
            var qr = _host.WaitForForm<QRCodeForm>();
            Assert.NotNull(_host.OnUi(() => PreviewHost.Find<PictureBox>(qr, "picBig").Image));
            _host.OnUi(() => { qr.Close(); return qr; });
        }
    }
}
