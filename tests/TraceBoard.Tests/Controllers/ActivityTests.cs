using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json.Linq;
using TraceBoard.Core;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Tests.Core;
using TraceBoard.Tests.ExamStatis;
using TraceBoard.Tests.Preview;
using Xunit;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// The class activities over TCP (timely question and test, examination, class activity, probe,
    /// group, guidance, homework, exercise): the teacher's pad starts them, the students' pads get
    /// them and hand in, the teacher's pad is told.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class ActivityTests : IClassFixture<ActivityFixture>
    {
        private readonly CoreServerFixture server;
        private readonly ActivityFixture lesson;

        public ActivityTests(CoreServerFixture server, ActivityFixture lesson)
        {
            this.server = server;
            this.lesson = lesson;
        }

        private static IPreviewActivity Preview
        {
            get { return ClassroomFacade.Instance.Preview; }
        }

        /// <summary>
        /// Waits for a statistics chart (TraceBoard.Models.Preview's StatisticsForm on the tests' UI host) with these
        /// labels, bottom to top.
        /// </summary>
        private static void ChartShows(params string[] labels)
        {
            PreviewHost.Shared.WaitUntil(() => Application.OpenForms.OfType<StatisticsForm>().Any(f => f.Visible
                && PreviewHost.Find<Chart>(f, "chart1").Series.SelectMany(s => s.Points).Select(p => p.Label).SequenceEqual(labels)));
        }

        private string Upload(string name)
        {
            string path = Path.Combine(lesson.WorkingDir, "upload", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void TimelyQuestion_HandsUp_PointOut_AndPeerRating()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");
                const int question = (int)ResponseCommandType.TimelyQuestion;

                room.Teacher.Ok(500805, new { rtype = (int)QuestionAnswerType.HandUp, rtaskid = "q-1" });
                Assert.Equal((int)QuestionAnswerType.HandUp, (int)alice.Push(question)["ptype"]);
                Assert.Equal((int)QuestionAnswerType.HandUp, (int)bob.Push(question)["ptype"]);
                alice.Ok(500807, new { rstudentid = alice.UserId });
                Assert.Equal(alice.UserId, (string)room.Teacher.Push((int)ResponseCommandType.PreemptiveAnswerAndHandUpState)["pstudentid"]);
                room.Teacher.Ok(500805, new { rtype = (int)QuestionAnswerType.HandUp, rstudentid = alice.UserId, rtaskid = "q-1" });
                Assert.Equal(alice.UserId, (string)alice.Push(question)["pstudentid"]);

                room.Teacher.Ok(500805, new { rtype = (int)QuestionAnswerType.PointOut, rstudentid = bob.UserId, rtaskid = "q-2" });
                Assert.Equal((int)QuestionAnswerType.PointOut, (int)bob.Push(question)["ptype"]);
                // Peer rating of the student pointed out (no rmarkstudentid: the one remarked on so far).
                room.Teacher.Ok(500801, new { });
                Assert.Equal(bob.UserId, (string)alice.Push((int)ResponseCommandType.TimelyQuestion_StudentGrade)["pstudentid"]);
                alice.Ok(500802, new { rstudentid = alice.UserId, rmarkstudentid = bob.UserId, rmark = 90 });
                Assert.Equal(alice.UserId, (string)room.Teacher.Push((int)ResponseCommandType.StudentFeedback)["pstudentid"]);
                room.Teacher.Ok(500804);
                Assert.Equal(90, (int)bob.Push((int)ResponseCommandType.TimelyQuestion_ShowScore)["pmark"]);
                room.Teacher.Ok(500803);
                alice.Push((int)ResponseCommandType.TimelyQuestion_ReceiveGrade);

                room.Teacher.Ok(500805, new { rtype = (int)QuestionAnswerType.Random, rtaskid = "q-3" });
                Assert.True(SpinWait.SpinUntil(() => Preview.GetPage(PreviewType.TimelyTestRandom, -1, false).Visiable, 10000));
            }
        }

        [Fact]
        public void TimelyTest_ObjectiveAndPhotoAnswers_Statistics_AndTheTaskOfAReconnectingStudent()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                room.Teacher.Ok(500901, new { rtype = 1, rtaskid = "test-1" });
                Assert.Equal("单选题", (string)alice.Push((int)ResponseCommandType.TimelyTesting)["ptaskname"]);
                Assert.True((bool)alice.Ok(500903, new { rstudentid = alice.UserId, ranswer = "A" }));
                JToken handedIn = room.Teacher.Push((int)ResponseCommandType.StudentFeedback);
                Assert.Equal(alice.UserId, (string)handedIn["pstudentid"]);
                Assert.Equal("test-1", (string)handedIn["ptaskid"]);
                Assert.NotNull(room.Teacher.Ok(500905));
                // Bob's pad comes back and is given the test in progress.
                bob.Push((int)ResponseCommandType.TimelyTesting);
                bob.Ok(100044, new { rstudentid = bob.UserId });
                Assert.Equal("test-1", (string)bob.Push(JProtocol.MSG_PRO_TIMELY_SYNC)["ptaskid"]);
                Assert.NotEmpty(alice.Refused(100044, new { rstudentid = alice.UserId }));
                room.Teacher.Ok(500902);
                bob.Push((int)ResponseCommandType.TimelyTesting_Close);

                room.Teacher.Ok(500901, new { rtype = 6, rtaskid = "test-2" });
                Assert.Equal("拍照题", (string)bob.Push((int)ResponseCommandType.TimelyTesting)["ptaskname"]);
                string photo = Upload("photo.jpg");
                new Bitmap(40, 30).Save(photo, ImageFormat.Jpeg);
                bob.Ok(500904, new { rstudentid = bob.UserId, rfiletype = ".jpg", rfilepath = photo });
                Assert.Equal(bob.UserId, (string)room.Teacher.Push((int)ResponseCommandType.StudentFeedback)["pstudentid"]);
                using (Viewer.Register(".tbp"))
                {
                    room.Teacher.Ok(100032, new { rtype = (int)LessionPreviewType.TimelyTesting, rpackid = "test-2", rstudentid = bob.UserId });
                    Process.GetProcessById(Viewer.ProgramsWith(photo).Single()).Kill();
                }
                Assert.Contains("图片", bob.Refused(500907, new { rtaskid = "test-2", rstudentid = bob.UserId, rpath = photo + ".missing" }));
            }
        }

        [Fact]
        public void TimelyTest_StatisticsGiveEachAnswersShareInPercent()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad[] pads = { room.Student("Alice"), room.Student("Bob"), room.Student("Carol") };

                room.Teacher.Ok(500901, new { rtype = 1, rtaskid = "test-3" });
                foreach (var (pad, answer) in pads.Zip(new[] { "A", "B", "A" }, (pad, answer) => (pad, answer)))
                    pad.Ok(500903, new { rstudentid = pad.UserId, ranswer = answer });
                Assert.Equal(new[] { 67f, 33f }, room.Teacher.Ok(500905)["panswer"].Select(a => (float)a["pscale"]));
                ChartShows("33%", "67%");
            }
        }

        [Fact]
        public void TimelyTest_ARecordedAnswer_PlaysToItsEndOnTheRecordingPage()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad bob = room.Student("Bob");
                room.Teacher.Ok(500901, new { rtype = 7, rtaskid = "test-3" });
                Assert.Equal("录音题", (string)bob.Push((int)ResponseCommandType.TimelyTesting)["ptaskname"]);
                string record = Upload("record.wav");
                PreviewResultPagesTests.WriteSilence(record, 2);
                bob.Ok(500904, new { rstudentid = bob.UserId, rfiletype = ".wav", rfilepath = record });
                // ffmpeg.exe converts it to the .mp3 kept as the answer.
                string mp3 = Path.ChangeExtension(record, ".mp3");
                Assert.True(SpinWait.SpinUntil(() => File.Exists(mp3) && Viewer.ProgramsWith(mp3).Length == 0, 10000));

                var rstudents = new[] { new { rstudentid = bob.UserId, rstudentname = "Bob" } };
                room.Teacher.Ok(100031, new { rtype = (int)LessionPreviewType.TimelyTesting, rpackid = "test-3", rquestionid = "", rstudents, rparentviewhandle = 0 });
                var host = PreviewHost.Shared;
                var form = host.WaitForForm<RecordForm>();
                var box = host.WaitFor(() => PreviewHost.Find<FlowLayoutPanel>(form, "layoutStudents").Controls.OfType<StudentRecordBox>().SingleOrDefault());
                var bar = PreviewHost.Find<TrackBar>(form, "fusionTrackBar1");
                host.OnUi(() => { PreviewResultPagesTests.Click(box); return box; });
                Assert.Equal(2, host.OnUi(() => bar.Maximum));
                host.WaitUntil(() => PreviewHost.Find<PictureBox>(form, "picPlay").Tag.ToString() == "0");
                Assert.Equal(2, host.OnUi(() => bar.Value));
                room.Teacher.Ok(100031, new { rtype = (int)LessionPreviewType.TimelyTesting, rpackid = "test-3", rquestionid = "", rstudents = new object[0], rparentviewhandle = 0 });
            }
        }

        [Fact]
        public void TimelyTest_ARecordedAnswer_IsConvertedBeforeTheSubmitIsAnswered_AlsoWhenSentAgain()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad bob = room.Student("Bob");
                room.Teacher.Ok(500901, new { rtype = 7, rtaskid = "test-3" });
                bob.Push((int)ResponseCommandType.TimelyTesting);
                string record = Upload("again.wav");
                PreviewResultPagesTests.WriteSilence(record, 600);
                string mp3 = Path.ChangeExtension(record, ".mp3");
                // The .mp3 kept as the answer is whole (ffmpeg done with it) when the pad is answered,
                // and a second hand-in of the same recording (its .mp3 already there) is answered too.
                for (int i = 0; i < 2; i++)
                {
                    bob.Ok(500904, new { rstudentid = bob.UserId, rfiletype = ".wav", rfilepath = record });
                    Assert.True(File.Exists(mp3));
                    Assert.Empty(Viewer.ProgramsWith(mp3));
                }
                // The end of the lesson reads the recording's length for the usage statistics.
                room.Teacher.Ok(100024);
            }
        }

        [Fact]
        public void Examination_IsSent_Answered_Ranked_AndClosed()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                // A paper the lesson hasn't got goes out without a title, and its status is sent to the
                // statistics site all the same.
                var site = new TcpListener(IPAddress.Loopback, 0);
                site.Start();
                AppSettings.Set("StatisticsLocalUrl", "http://127.0.0.1:" + ((IPEndPoint)site.LocalEndpoint).Port);
                room.Teacher.Ok(500201, new { rtestid = "exam-none" });
                Assert.Equal("", (string)bob.Push((int)ResponseCommandType.LessionExamination)["Title"]);
                var status = site.AcceptTcpClientAsync();
                Assert.True(status.Wait(10000));
                using (var request = new StreamReader(status.Result.GetStream()))
                    Assert.Contains("/status?lessonid=lesson-1&paperid=exam-none ", request.ReadLine());
                site.Stop();
                AppSettings.Set("StatisticsLocalUrl", null);

                room.Teacher.Ok(500201, new { rtestid = "exam-1" });
                JToken paper = bob.Push((int)ResponseCommandType.LessionExamination);
                Assert.Equal("exam-1", (string)paper["TestId"]);
                Assert.Equal("随堂测验", (string)paper["Title"]);
                foreach (var (pad, score, first) in new[] { (alice, "5", "A"), (bob, "10", "B") })
                {
                    JToken ans = JObject.FromObject(ExamPaper.Sheet(pad.UserId, "", first, "A;C"))["ans"];
                    pad.Ok(500203, new { anuuid = "exam-1", anstuid = pad.UserId, aname = "随堂测验", andesignscore = "10", angetscore = score, anstartime = 1L, anendtime = 2L, ans });
                    JToken handedIn = room.Teacher.Push((int)ResponseCommandType.StudentFeedback);
                    Assert.Equal(3, (int)handedIn["ptype"]);
                    Assert.Equal(pad.UserId, (string)handedIn["pstudentid"]);
                }
                JToken board = room.Teacher.Ok(100047, new { rtaskid = "exam-1" });
                Assert.Equal(new[] { bob.UserId, alice.UserId }, board["preview"].Select(r => (string)r["userid"]));
                JToken q1 = room.Teacher.Ok(500204, new { rtestid = "exam-1" })["phomework"].First(q => (string)q["pquestionid"] == "q1");
                Assert.Equal(new[] { "A", "B" }, q1["panswer"].Select(a => (string)a["pcontent"]));
                // Shares of the two students who handed in, in percent.
                Assert.Equal(100f, (float)q1["prightscale"]);
                Assert.Equal(new[] { 50f, 50f }, q1["panswer"].Select(a => (float)a["pscale"]));
                room.Teacher.Ok(500205, new { rtestid = "exam-1", rpage = 1, rid = "q1" });
                ChartShows("50%", "50%");
                room.Teacher.Ok(500202);
                alice.Push((int)ResponseCommandType.LessionExamination_Close);
            }
        }

        [Fact]
        public void ClassActivity_IsSent_HandedIn_AndClosed()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                room.Teacher.Ok(500101, new { rstatus = 1, ractivityid = "activity-1", rfiletype = ".docx", ractivityname = "Draw" });
                Assert.Equal("activity-1", (string)alice.Push((int)ResponseCommandType.SendClassAcitivity)["pactivityid"]);
                alice.Ok(500104, new { rstudentid = alice.UserId, rfiletype = ".jpg", rtaskid = "activity-1", rfilepath = Upload("drawing.jpg") });
                Assert.Equal(6, (int)room.Teacher.Push((int)ResponseCommandType.StudentFeedback)["ptype"]);
                room.Teacher.Ok(500103);
                bob.Push((int)ResponseCommandType.ReceiveActivityResult);
            }
        }

        [Fact]
        public void Probe_IsSent_HandedIn_AndClosed()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                room.Teacher.Ok(500701, new { rprobeid = "probe-1", rpage = 0 });
                Assert.Equal("probe-1", (string)bob.Push((int)ResponseCommandType.Probe)["pprobeid"]);
                bob.Ok(500703, new { rstudentid = bob.UserId, rusetime = "30", rfiletype = ".jpg", rtaskid = "probe-1", rfilepath = Upload("probe.jpg") });
                JToken handedIn = room.Teacher.Push((int)ResponseCommandType.StudentFeedback);
                Assert.Equal(bob.UserId, (string)handedIn["pstudentid"]);
                Assert.Equal((int)TraceBoard.Controllers.StudentStatusType.学生自主探究提交, (int)handedIn["ptype"]);
                room.Teacher.Ok(500702);
                alice.Push((int)ResponseCommandType.Probe_Close);
            }
        }

        [Fact]
        public void Group_ChoiceWithinCapacity_FinalAndAutomaticGrouping_AndSharing()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                room.Teacher.Ok(500401, new { rgroupcount = 2 });
                Assert.Equal(2, bob.Push((int)ResponseCommandType.StudentSelectGroup)["pgroupinfo"].Count());
                alice.Ok(500402, new { rgroupid = "1", rstudentid = alice.UserId, rstudentname = "Alice" });
                Assert.Equal(alice.UserId, (string)room.Teacher.Push((int)ResponseCommandType.StudentSubmitGroupInfo)["pstudentid"]);
                // Two students in two groups: one place in each.
                Assert.Contains("1组", bob.Refused(500402, new { rgroupid = "1", rstudentid = bob.UserId, rstudentname = "Bob" }));
                bob.Ok(500402, new { rgroupid = "2", rstudentid = bob.UserId, rstudentname = "Bob" });

                room.Teacher.Ok(500403, new { rgroupinfo = new[] {
                    new { rgroupid = "1", rgroupname = "1组", rstudentid = alice.UserId, rstudentname = "Alice" },
                    new { rgroupid = "2", rgroupname = "2组", rstudentid = bob.UserId, rstudentname = "Bob" } } });
                Assert.Equal(2, alice.Push((int)ResponseCommandType.TeacherSubmitFinalGroup)["pgroupinfo"].Count());
                Assert.Equal(new[] { alice.UserId }, ClassroomFacade.Instance.Lession.GetGroupStudents("1").Select(u => u.UserId));

                string result = Upload("share.jpg");
                alice.Ok(500406, new { rgroupid = "1", ruserid = alice.UserId, rusername = "Alice", rfilename = "share.jpg", rfilepath = result, rtaskid = "task-1" });
                Assert.NotEmpty((string)alice.Ok(500407, new { rgroupid = "1", rtaskid = "task-1" })["fileurl"]);

                room.Teacher.Ok(500404, new { rgroupcount = 2 });
                Assert.Equal(2, room.Teacher.Push((int)ResponseCommandType.AutoGroupInfo)["pgroupinfo"].Count());
                bob.Push((int)ResponseCommandType.AutoGroupInfo);
                room.Teacher.Ok(500405, new { rstate = 1 });
                Assert.Equal(1, (int)bob.Push((int)ResponseCommandType.SetGroupState)["pstate"]);
            }
        }

        [Fact]
        public void Guidance_ListsTheStudentsAndIsLookedOver()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                room.Student("Alice");

                Assert.NotNull(room.Teacher.Ok(500501)["pcourse"]);
                room.Teacher.Ok(500502);
                Assert.True(SpinWait.SpinUntil(() => Preview.GetPage(PreviewType.WebPage, -1, false).Visiable, 10000));
            }
        }

        [Fact]
        public void Homework_IsPreviewedAndItsStatisticsShown()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");

                room.Teacher.Ok(500601, new { rworkid = "work-1", rstudents = new[] { new { rstudentid = alice.UserId } } });
                Assert.True(ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeWorkPreview, -1, false).Visiable);
                room.Teacher.Ok(500603, new { rworkid = "work-1", rclassid = "class-1", rtype = 1, rstate = 1 });
                Assert.True(ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeworkStatistics, -1, false).Visiable);
                room.Teacher.Ok(500602, new { rworkid = "work-1" });
                Assert.False(ClassroomFacade.Instance.PreviewWPF.PageExists(PreviewType.HomeWorkPreview, 0));
            }
        }

        [Fact]
        public void Exercise_IsSent_HandedIn_AndTakenBack()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");

                room.Teacher.Ok(500301);
                Assert.NotEmpty((string)alice.Push((int)ResponseCommandType.SendExcercise)["pfileurl"]);
                alice.Ok(500303, new { rstudentid = alice.UserId, rfiletype = "0" });
                Assert.Equal(10, (int)room.Teacher.Push((int)ResponseCommandType.StudentFeedback)["ptype"]);
                room.Teacher.Ok(500302);
                alice.Push((int)ResponseCommandType.ReceiveExcercise);
            }
        }

        [Fact]
        public void ATask_IsShownOnTheBoardWithItsFiles_AndHidden()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                var page = Preview.GetPage(PreviewType.TaskToBoard, -1, true);
                // The files of the tiles shown, each named after the task.
                Func<string, string[]> shown = name => PreviewHost.Shared.OnUi(() => ((MultiPreviewExForm)page.PageControl).layout.Controls
                    .OfType<WebPreviewBox>().Where(b => b.IsDisplay && b.StuName == name).Select(b => (string)b.Data.url).ToArray());

                // An activity: an HTML page made from each of its two pages.
                room.Teacher.Ok(100058, new { rtaskid = "activity-2", rstate = 1 });
                Assert.Equal(2, shown("Pages").Count(f => File.ReadAllText(f).Contains(".jpg")));
                // An exam: its preview page.
                room.Teacher.Ok(100058, new { rtaskid = "exam-1", rstate = 1 });
                Assert.Single(shown("Quiz"), f => File.Exists(f));

                room.Teacher.Ok(100058, new { rtaskid = "exam-1", rstate = 0 });
                PreviewHost.Shared.WaitUntil(() => !page.Visiable);
            }
        }

        [Fact]
        public void ActivitiesRefuse_AGroupChoiceBeforeTheGroups_ATaskWhenNoneIsOn_AnUnknownStudent_AndBadParameters()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");

                Assert.NotEmpty(alice.Refused(500402, new { rgroupid = "1", rstudentid = alice.UserId, rstudentname = "Alice" }));
                Assert.NotEmpty(room.Teacher.Refused(100004, new { rtype = 1, rstudentid = "nobody", rscreenindex = 0 }));
                Assert.NotEmpty(alice.Refused(100044, new { rstudentid = alice.UserId }));
                Assert.Contains("rgroupcount", room.Teacher.Refused(500404, new { rgroupcount = 0 }));
            }
        }
    }
}
