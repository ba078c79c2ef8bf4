using System;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Forms.V23;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The pages that show a task's results, and the end of the class, on a lesson of
    /// tests/ClassModel's package (张三 stu-1, 李四 stu-2) with the teacher and 张三 logged on.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class PreviewResultPagesTests : IClassFixture<PreviewFixture>, IClassFixture<ClassModelFixture>
    {
        private readonly PreviewHost _host;
        private readonly ClassModelFixture _classModel;

        public PreviewResultPagesTests(PreviewFixture preview, ClassModelFixture classModel)
        {
            _host = preview.Host;
            _classModel = classModel;
            Facade.Preview.CloseAll();
            classModel.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "", "");
            Facade.UserManagement.OnlineStudentLogOn(21, "10.0.0.21", "pad-1", "zhangsan", "123456", "2.0");
        }

        private static ClassroomFacade Facade
        {
            get { return ClassroomFacade.Instance; }
        }

        private static RStudent Student(string id, string name)
        {
            return new RStudent { rstudentid = id, rstudentname = name };
        }

        /// <summary>
        /// A student's answer sheet of the paper exam-1 as the pad hands it in; beside it, the answer
        /// page and its picture the statistics site renders.
        /// </summary>
        private static string HandIn(string studentId, string name)
        {
            Facade.Lession.UploadExaminationAnswer(new StudentExamintionAnswerNew { anuuid = "exam-1", anstuid = studentId, aname = name }, false, DateTime.UtcNow.Ticks, "exam-1");
            string image = Facade.Lession.GetExaminationAnswerImagePath(studentId, "exam-1");
            new System.Drawing.Bitmap(80, 60).Save(image);
            string page = image.Replace(".jpg", ".html");
            File.WriteAllText(page, "<html><body><p>" + name + "的答卷：B</p></body></html>");
            return page;
        }

        internal static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        private static string BrowserText(Control form)
        {
            return form.Controls.OfType<InternetExplorer.WebBrowser>().Single().Controls[0].Text;
        }

        [Fact]
        public void A_tasks_results_show_as_a_grid_and_one_answer_page_on_a_chosen_screen()
        {
            HandIn("stu-1", "张三");
            string answerPage = HandIn("stu-2", "李四");

            // LessionController.PreviewStudentResult with the students that have a result.
            Facade.Preview.GetPage(PreviewType.MultiResultsView, -1, true)
                .Open(LessionPreviewType.Examination, new[] { Student("stu-1", "张三"), Student("stu-2", "李四") }, "exam-1", "", 0);
            var grid = _host.WaitForForm<MultiPreviewExForm>();
            _host.WaitUntil(() => grid.layout.Controls.Count == 2);
            Assert.Equal(new[] { "stu-1", "stu-2" }, _host.OnUi(() => grid.layout.Controls.OfType<WebPreviewBox>().Select(b => b.StudentId).OrderBy(id => id).ToArray()));

            // PreivewActivity.SyncScreen, one student on screen 0.
            Facade.Preview.GetPage(PreviewType.PreviewOnePage, 0, true).Open("stu-2", answerPage, LessionPreviewType.Examination, "exam-1", "李四");
            var one = _host.WaitForForm<MultiPreviewOneExForm>();
            _host.WaitUntil(() => BrowserText(one) == "李四的答卷：B");
            Assert.Equal(0, _host.OnUi(() => one.ScreenIndex));
        }

        [Fact]
        public void A_second_student_on_the_same_screen_replaces_the_first_ones_answer_page()
        {
            string zhangsan = HandIn("stu-1", "张三");
            string lisi = HandIn("stu-2", "李四");
            var page = Facade.Preview.GetPage(PreviewType.PreviewOnePage, 0, true);
            page.Open("stu-2", lisi, LessionPreviewType.Examination, "exam-1", "李四");
            var first = _host.WaitForForm<MultiPreviewOneExForm>();
            _host.WaitUntil(() => BrowserText(first) == "李四的答卷：B");

            page.Open("stu-1", zhangsan, LessionPreviewType.Examination, "exam-1", "张三");
            var second = _host.WaitFor(() => Application.OpenForms.OfType<MultiPreviewOneExForm>().FirstOrDefault(f => f.Visible && f != first));
            _host.WaitUntil(() => BrowserText(second) == "张三的答卷：B");
            Assert.Equal(1, _host.OnUi(() => Application.OpenForms.OfType<MultiPreviewOneExForm>().Count(f => f.Visible)));
        }

        [Fact]
        public void A_students_work_moved_to_another_screen_closes_its_page_on_the_first_one()
        {
            string work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            new System.Drawing.Bitmap(40, 30).Save(work);
            dynamic zhangsan = new ExpandoObject();
            zhangsan.id = "stu-1";
            zhangsan.name = "张三";
            zhangsan.tbk = work;
            zhangsan.picurl = work;
            using (Viewer.Register(".tbp"))
            {
                // A self-probe's tile in the results grid, shown on screen 0 and dragged to screen 1.
                ImagePreviewBox box = _host.OnUi(() => new ImagePreviewBox(false));
                _host.OnUi(() => { box.SetContent(LessionPreviewType.SelfProbe, zhangsan, true); return box.Handle; });
                box.PreviewScreenIndex = 0;
                bool closed = false;
                Facade.Preview.GetPage(PreviewType.File, 0, false).Closed += (sender, e) => closed = true;
                box.PreviewScreenIndex = 1;

                foreach (int viewer in Viewer.ProgramsWith(work))
                    Process.GetProcessById(viewer).Kill();
                Assert.True(closed);
            }
        }

        [Fact]
        public void A_students_recording_plays_to_its_end()
        {
            string record = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            WriteSilence(record, 2);
            dynamic zhangsan = new ExpandoObject();
            zhangsan.studentid = "stu-1";
            zhangsan.studentname = "张三";
            zhangsan.record = record;
            zhangsan.PhotoLocalPath = "";

            // LessionController.PreviewStudentResult for a recorded timed test.
            Facade.Preview.GetPage(PreviewType.RecordPage, -1, true).Open(LessionPreviewType.TimelyTesting, new object[] { zhangsan });
            var form = _host.WaitForForm<RecordForm>();
            var box = _host.WaitFor(() => PreviewHost.Find<FlowLayoutPanel>(form, "layoutStudents").Controls.OfType<StudentRecordBox>().SingleOrDefault());
            var play = PreviewHost.Find<PictureBox>(form, "picPlay");
            var bar = PreviewHost.Find<TrackBar>(form, "fusionTrackBar1");

            _host.OnUi(() => { Click(box); return box; });
            Assert.Equal("1", _host.OnUi(() => play.Tag.ToString()));
            Assert.Equal(2, _host.OnUi(() => bar.Maximum));
            _host.WaitUntil(() => play.Tag.ToString() == "0");
            Assert.Equal(2, _host.OnUi(() => bar.Value));
        }

        [Fact]
        public void The_countdowns_close_ends_the_class()
        {
            _classModel.BeginLesson(ClassMode.Offline);
            Facade.UserManagement.OfflineTeacherLogOn(11, "10.0.0.2", "teacher-sid");
            Facade.Preview.GetPage(PreviewType.AssistantPage, 0).Open();
            var assistant = _host.WaitForForm<AssistantForm>();

            // The assistant's end-class button asks first.
            _host.BeginInvoke(new MethodInvoker(() => Click(PreviewHost.Find<PictureBox>(assistant, "picEndClass"))));
            var confirm = _host.WaitForForm<PreviewMessageBox>();
            _host.OnUi(() => { PreviewHost.Find<Button>(confirm, "btnOK").PerformClick(); return confirm; });

            _host.WaitForForm<DownCountForm>();
            Assert.True(ClassConfig.Instance.ClassInProcessing);
            _host.WaitUntil(() => !ClassConfig.Instance.ClassInProcessing);
            Assert.Null(Facade.Lession.GetLessionID());
            Assert.False(Facade.Preview.PageExists(PreviewType.Countdown));
        }

        internal static void WriteSilence(string path, int seconds)
        {
            const int rate = 8000;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                int size = rate * 2 * seconds;
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + size);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(rate);
                writer.Write(rate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(size);
                writer.Write(new byte[size]);
            }
        }
    }
}
