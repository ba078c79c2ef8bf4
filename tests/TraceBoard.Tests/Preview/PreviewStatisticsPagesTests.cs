using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects.NewExamFormat;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.TeacherExam;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using TraceBoard.Tests.ExamStatis;
using TraceBoard.UI.Controls;
using Xunit;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The pages that work with the exam statistics site (served by WebDev.WebServer40, the
    /// StatisticsLocalUrl setting points at it) during a lesson of tests/ClassModel's package: the
    /// teacher's task exam page, whose answers go to the site, and the site's statistics page.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class PreviewStatisticsPagesTests : IClassFixture<PreviewFixture>, IClassFixture<ClassModelFixture>, IClassFixture<ExamSiteFixture>, IDisposable
    {
        private readonly PreviewHost _host;
        private readonly ExamSiteFixture _site;

        public PreviewStatisticsPagesTests(PreviewFixture preview, ClassModelFixture classModel, ExamSiteFixture site)
        {
            _host = preview.Host;
            _site = site;
            AppSettings.Set("StatisticsLocalUrl", "http://127.0.0.1:" + site.Port);
            Facade.Preview.CloseAll();
            classModel.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "", "");
            site.Get("/clear");
        }

        public void Dispose()
        {
            AppSettings.Set("StatisticsLocalUrl", null);
        }

        private static ClassroomFacade Facade
        {
            get { return ClassroomFacade.Instance; }
        }

        /// <summary>
        /// ExamPaper's paper P1 as ExamintionController hands it to the page; its questions carry
        /// their titles.
        /// </summary>
        private static StudentExamintionContentNew Paper()
        {
            var paper = JsonConvert.DeserializeObject<StudentExamintionContentNew>(ExamPaper.Json());
            foreach (var item in paper.palevel.SelectMany(l => l.pacont).SelectMany(c => c.paqacont).SelectMany(q => q.paqamaincont))
                item.paqaitem.qatitile = "1.选择题";
            return paper;
        }

        [Fact]
        public void The_teacher_task_exam_page_counts_the_clicker_answers_and_charts_them()
        {
            // The answer receiver's (V2 clicker's) presses, written to its stand-in's input file.
            string cards = Path.Combine(Path.GetTempPath(), "AnswersCollectionSDK-" + Guid.NewGuid().ToString("N") + ".input");
            Environment.SetEnvironmentVariable("ANSWERS_COLLECTION_INPUT", cards);
            var page = Facade.Preview.GetPage(PreviewType.TeacherTaskExamPage, -1, true);

            page.Open(Paper(), "q1");
            var form = _host.WaitForForm<TeacherTaskExamForm>();
            _host.WaitUntil(() => form.Controls.Find("webExam", true).Single().Controls[0].Text.Contains("1+1=?"));

            // The chart is painted with each answer's count as it comes in.
            var chart = PreviewHost.Find<Chart>(form, "countChart");
            var painted = new List<double>();
            _host.OnUi(() => { chart.Paint += (sender, e) => painted.AddRange(chart.Series[0].Points.Select(p => p.YValues[0])); return chart; });

            // 张三 answers on his clicker (its card bound to him), 李四 from his pad
            // (LessionController.StudentVoteSubmit).
            File.AppendAllText(cards, "stu-1 B\n");
            _host.WaitUntil(() => PreviewHost.Find<FlowLayoutPanel>(form, "flpStudents").Controls.Count == 1);
            _host.WaitUntil(() => painted.Contains(1));
            page.Call<object[]>("SimulationVote", new object[] { "stu-2", "李四", "A" });
            _host.WaitUntil(() => painted.Contains(2));
            Assert.Equal(2, _host.OnUi(() => PreviewHost.Find<FlowLayoutPanel>(form, "flpStudents").Controls.OfType<StudentImage>().Count()));
            Assert.Equal(2, _host.OnUi(() => chart.Series[0].Points.Single().YValues[0]));

            page.Statis();
            _host.WaitUntil(() => chart.Series[0].Points.Count == 2);
            Assert.Equal(new[] { "B:1", "A:1" }, _host.OnUi(() => chart.Series[0].Points.Select(p => p.AxisLabel + ":" + p.YValues[0]).ToArray()));
        }

        [Fact]
        public void An_option_narrowed_after_its_content_is_set_is_laid_out_at_the_new_width()
        {
            // The page's options: radio buttons, and check boxes for multiple choice.
            foreach (Func<dynamic> option in new Func<dynamic>[] { () => new TraceRadioButton(), () => new TraceCheckBox() })
            {
                int[] heights = _host.OnUi(() =>
                {
                    dynamic narrowed = option(), laidOut = option();
                    narrowed.Width = 400;
                    narrowed.ObjContent = new List<object> { "A. ", "两个分数相加", " ", "先通分再相加" };
                    narrowed.Width = 120;
                    laidOut.Width = 120;
                    laidOut.ObjContent = new List<object> { "A. ", "两个分数相加", " ", "先通分再相加" };
                    return new int[] { laidOut.Height, narrowed.Height };
                });
                Assert.Equal(heights[0], heights[1]);
            }
        }

        [Fact]
        public void The_statistics_service_page_shows_the_sites_page_of_the_paper()
        {
            string title = Regex.Match(_site.Get("/StatisPage/PaperAccuracyChart.aspx"), "<h3>(.*)</h3>").Groups[1].Value;

            // ExamintionController.StatisticsRateDisplay.
            Facade.Preview.GetPage(PreviewType.ExaminationService, -1, true).Open("P1", StatisticsServicePageType.PaperAccuracyChart);

            var form = _host.WaitForForm<ExaminationServiceForm>();
            _host.WaitUntil(() => form.Controls.Find("panWB", true).Single().Controls.OfType<Gecko.GeckoWebBrowser>().Any(b => b.Controls[0].Text.StartsWith(title)));
        }

        [Fact]
        public void Sending_an_exam_shows_the_sites_question_accuracy_page()
        {
            string title = Regex.Match(_site.Get("/StatisPage/QuestionAccuracyChart.aspx"), "<title>(.*)</title>").Groups[1].Value;

            // ExamintionController.SendExamintionFromTeacher.
            Facade.Preview.GetPage(PreviewType.ExaminationService, -1, true).Open("P1", StatisticsServicePageType.QuestionAccuracyChart);

            var form = _host.WaitForForm<ExaminationServiceForm>();
            _host.WaitUntil(() => form.Controls.Find("panWB", true).Single().Controls.OfType<Gecko.GeckoWebBrowser>().Any(b => b.Controls[0].Text.StartsWith(title)));
        }
    }
}
