using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TraceBoard.Core;
using TraceBoard.Core.Service;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using TraceBoard.Tests.PowerPoint;
using TraceBoard.Tests.SvgLib;
using Xunit;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The pages that show courseware, files, web pages and a pad's screen, during a lesson of
    /// tests/ClassModel's package. The viewer they start for lessons and files is the WelneZo.exe
    /// stand-in, registered (HKEY_CLASSES_ROOT) for .tbk and .tbp as WelneZo's setup registers it.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class PreviewCoursewarePagesTests : IClassFixture<PreviewFixture>, IClassFixture<ClassModelFixture>
    {
        private readonly PreviewHost _host;
        private readonly CoreServerFixture _server;
        private readonly ClassModelFixture _classModel;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "courseware-" + Guid.NewGuid().ToString("N"));

        public PreviewCoursewarePagesTests(PreviewFixture preview, ClassModelFixture classModel, CoreServerFixture server)
        {
            _host = preview.Host;
            _server = server;
            _classModel = classModel;
            Directory.CreateDirectory(_folder);
            Facade.Preview.CloseAll();
            classModel.BeginLesson(ClassMode.Online);
        }

        private static ClassroomFacade Facade
        {
            get { return ClassroomFacade.Instance; }
        }

        [Fact]
        public void The_web_page_shows_the_page_at_its_address()
        {
            string page = Path.Combine(_folder, "guidance.html");
            File.WriteAllText(page, "<html><head><script>var a = 1;</script></head><body><h1>学习指导</h1></body></html>");

            // GuidanceController: the lesson's guidance page.
            Facade.Preview.GetPage(PreviewType.WebPage, -1, true).Open(new object[] { new Uri(page).AbsoluteUri });

            var form = _host.WaitForForm<WebForm>();
            _host.WaitUntil(() => form.Controls.OfType<InternetExplorer.WebBrowser>().Single().Controls[0].Text == "学习指导");
        }

        [Fact]
        public void A_pads_screen_is_mirrored_until_the_pad_disconnects()
        {
            // The class server's screenview service (TraceClassService's <services>, which the tests' class server
            // starts): the page registers with it when it is made.
            var service = (ScreenViewService)JApplication.Current.ViewService;
            var student = new User { UserId = "stu-1", UserName = "张三", IpAddress = "127.0.0.1" };

            // LessionController.CutScreen.
            Facade.Preview.GetPage(PreviewType.ScreenView, 0, true).Open(student);
            ScreenViewForm form;
            using (var pad = new TcpClient("127.0.0.1", service.Port))
            {
                ScreenViewServiceTests.SendImage(pad.GetStream(), 64, 48);
                form = _host.WaitForForm<ScreenViewForm>();
                var screen = form.Controls.OfType<PictureBox>().Single(p => p.Dock == DockStyle.Fill);
                _host.WaitUntil(() => screen.Image != null && screen.Image.Size == new Size(64, 48));
                Assert.Equal("张三", _host.OnUi(() => form.Controls.OfType<Label>().Single(l => l.Dock == DockStyle.Top).Text));
            }
            _host.WaitUntil(() => form.IsDisposed || !form.Visible);
        }

        [Fact]
        public void A_deck_opens_in_the_PowerPoint_page_and_its_slide_changes_reach_the_teacher()
        {
            string file;
            using (var deck = new TestDeck())
            {
                deck.AddSlide("one");
                deck.AddSlide("two");
                deck.AddSlide("three");
                file = Path.Combine(_folder, "deck.pptx");
                File.Copy(deck.Save(), file);
            }
            using (var teacher = new FrameClient(_server.Port))
            {
                long connection = (long)teacher.Call(900003, new { })["presp"]["pdata"];
                Facade.UserManagement.OnlineTeacherLogOn(connection, "127.0.0.1", "teacher-sid", "", "");
                var page = Facade.Preview.GetPage(PreviewType.WelneZo, -1, true);

                page.Open(file, IntPtr.Zero);
                _host.WaitForForm<PPTForm>();
                // LessionController.TurnPage: the pad turns to the third slide.
                page.Next(3, null);

                JObject turn = teacher.Read();
                while ((int)turn["ppid"] != (int)ResponseCommandType.WelneZoTurnPage)
                    turn = teacher.Read();
                Assert.Equal(2, (int)turn["presp"]["pdata"]["data"]);
                page.Close(false);
            }
        }

        [Fact]
        public void A_deck_on_the_page_of_an_environment_status_of_50_closes_with_the_courseware_page()
        {
            string file;
            using (var deck = new TestDeck())
            {
                deck.AddSlide("one");
                file = Path.Combine(_folder, "deck.pptx");
                File.Copy(deck.Save(), file);
            }
            int status = ClassConfig.Instance.PPTEnvironmentStatus;
            ClassConfig.Instance.PPTEnvironmentStatus = 50;
            try
            {
                // Global.ResumeClass shows the deck on this page at a status of 50 or more.
                Facade.Preview.GetPage(PreviewType.PPTErrorPage, -1, true).Open(file, IntPtr.Zero);
                var form = _host.WaitForForm<PPTErrorForm>();
                Facade.Preview.GetPage(PreviewType.WelneZo, -1, true).Close(false);
                _host.WaitUntil(() => form.IsDisposed);
            }
            finally
            {
                ClassConfig.Instance.PPTEnvironmentStatus = status;
            }
        }

        [Fact]
        public void The_lessons_deck_closes_with_all_pages_and_at_the_end_of_the_class()
        {
            // The lesson package with a deck of two slides as its courseware.
            string work = Path.Combine(_folder, "work");
            foreach (string file in Directory.GetFiles(_classModel.WorkingDir, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(work + file.Substring(_classModel.WorkingDir.Length)));
                File.Copy(file, work + file.Substring(_classModel.WorkingDir.Length));
            }
            using (var deck = new TestDeck())
            {
                deck.AddSlide("one");
                deck.AddSlide("two");
                File.Copy(deck.Save(), Path.Combine(work, "lession", ClassModelFixture.LessionPackageId, ClassModelFixture.LessionPackageId, "fractions.pptx"), true);
            }
            Func<PPTForm> courseware = () =>
            {
                _classModel.BeginLesson(ClassMode.Online, BeginClassMode.Restart, work);
                var form = _host.OnUi(() => (PPTForm)Facade.Preview.GetPage(PreviewType.PPTPage, -1, false).PageControl);
                Assert.True(_host.OnUi(() => form.Visible));
                return form;
            };

            PPTForm shown = courseware();
            Facade.Preview.CloseAll();
            _host.WaitUntil(() => shown.IsDisposed);
            shown = courseware();
            Facade.Lession.EndClass();
            _host.WaitUntil(() => shown.IsDisposed);
        }

        [Fact]
        public void A_lesson_opens_in_the_viewer_with_its_page_pictures_and_closes_with_the_page()
        {
            string lesson = Path.Combine(_folder, "lesson.tbk");
            File.WriteAllText(lesson, "<?xml version=\"1.0\"?>\r\n<WelneZo AppVersion=\"1.0\" DocVersion=\"2\" DocTrace=\"\">"
                + SvgDocTests.Page("Red") + SvgDocTests.Page("Blue") + "\r\n</WelneZo>");
            using (Viewer.Register(".tbk"))
            {
                var page = Facade.Preview.GetPage(PreviewType.WelneZo, -1, true);

                // The begin-class flow hands the lesson with the handle of its window.
                page.Open(lesson, IntPtr.Zero);
                Assert.NotEmpty(Viewer.ProgramsWith(lesson));
                Assert.True(File.Exists(Path.Combine(_folder, "imagescale", "002.jpg")));
                Assert.True(File.Exists(Path.Combine(_folder, "img", "2.jpg")));
                Assert.True(File.Exists(Path.Combine(_folder, "img", "0.zip")));

                page.Close(false);
                _host.WaitUntil(() => Viewer.ProgramsWith(lesson).Length == 0);
            }
        }

        [Fact]
        public void A_picture_on_the_file_page_opens_in_the_viewer_on_the_pages_screen()
        {
            string picture = Path.Combine(_folder, "work.png");
            new Bitmap(40, 30).Save(picture, ImageFormat.Png);
            using (Viewer.Register(".tbp"))
            {
                // LessionController.PreviewStudentResult: a student's uploaded work.
                Facade.Preview.GetPage(PreviewType.File, -1, true).Open(picture);

                int[] viewers = Viewer.ProgramsWith(picture);
                Assert.Single(viewers);
                Assert.EndsWith("\0" + picture + "\00\00\0", File.ReadAllText("/proc/" + viewers[0] + "/cmdline"));
                Process.GetProcessById(viewers[0]).Kill();
            }
        }
    }
}
