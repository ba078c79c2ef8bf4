using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using TraceBoard.Core;
using TraceBoard.Core.Service;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using WelneZo.LogNumAttribute;
using Xunit;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// The lesson (LessionController, UserManagementController's web addresses) over TCP: the
    /// teacher's pad and the whiteboard ask, the students' pads get the pushes; pages opened on the
    /// teacher's screen go to the preview activity the tests' config names.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class LessonTests : IClassFixture<ClassModelFixture>
    {
        private readonly CoreServerFixture server;
        private readonly ClassModelFixture lesson;

        public LessonTests(CoreServerFixture server, ClassModelFixture lesson)
        {
            this.server = server;
            this.lesson = lesson;
        }

        private static IPreviewActivity Preview
        {
            get { return ClassroomFacade.Instance.Preview; }
        }

        [Fact]
        public void TheClassBegins_PagesTurn_TheScreenIsBroadcast_ScreensAreLocked_AndStudentsPraised()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Assert.Equal(0, (int)room.Board.Push(JProtocol.MSG_SHOW_BEGIN_CLASS_STATUS)["rstatus"]);
                Assert.Equal((int)LessionStatusType.InProcessing, (int)room.Board.Ok(400003, new { lessonid = "lesson-1" })["plessonstatue"]);
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                // A scan code while a class is in progress begins none: every connection is told.
                alice.Ok(300002, new { riinum = "T001" });
                Assert.Equal(0, (int)bob.Push((int)ResponseCommandType.ScanCodeBeginclassSuccess)["rresult"]);

                room.Teacher.Ok(100039, new { rpage = 3 });
                Assert.Equal(3, (int)alice.Push(JProtocol.MSG_FOLLOW_TEACHER)["rpagenum"]);
                room.Teacher.Ok(100022);
                Assert.Equal(3, (int)bob.Push(JProtocol.MSG_BROADCAST_RESULT)["rpagenum"]);
                room.Teacher.Ok(100039, new { rpage = 4 });
                Assert.Equal(4, (int)bob.Push(JProtocol.MSG_BROADCAST_RESULT)["rpagenum"]);
                room.Teacher.Ok(100023);
                bob.Push(JProtocol.MSG_CLOSING_BORADCAST);
                room.Board.Ok(400006, new { lessionid = "lesson-1", currPage = "5" });
                Assert.Equal(5, (int)room.Teacher.Push(JProtocol.MSG_TEACHER_TURNPAGECLOCK)["ppagenumber"]);
                Assert.Equal(5, (int)alice.Push(JProtocol.MSG_TEACHER_TURNPAGECLOCK)["ppagenumber"]);

                // The whole class is locked and unlocked by pushes sent after the reply.
                room.Teacher.Ok(100010);
                Assert.Equal(alice.UserId, (string)alice.Push(JProtocol.MSG_LOCKSCREEN)["rstudentid"]);
                Assert.Equal(bob.UserId, (string)bob.Push(JProtocol.MSG_LOCKSCREEN)["rstudentid"]);
                room.Teacher.Ok(100011);
                bob.Push(JProtocol.MSG_UNLOCKSCREEN);

                room.Teacher.Ok(100008, new { rpoint = 80, rstudentid = alice.UserId, rtype = 1 });
                Assert.Equal(80, (int)alice.Push(JProtocol.MSG_PRAISE)["pmark"]);
                room.Teacher.Ok(100009);
                Assert.Equal(100, (int)bob.Push(JProtocol.MSG_PRAISE)["pmark"]);
                room.Teacher.Ok(100053, new { rstate = 1 });
                Assert.True(SpinWait.SpinUntil(() => Preview.GetPage(PreviewType.PriseRankList, -1, false).Visiable, 10000));
                Assert.Contains(alice.UserId, ClassroomFacade.Instance.Lession.GetPriseRankList().Select(r => r.StudentID));
            }
        }

        [Fact]
        public void StudentsAreWatched_TheirWorkPreviewed_TheyHandInNotesAndFeedback_AndOpenWebAddresses()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                room.Teacher.Ok(100004, new { rtype = 1, rstudentid = alice.UserId, rscreenindex = 0 });
                Assert.Equal(alice.UserId, (string)alice.Push(JProtocol.MSG_CUT_SCREEN)["reqstudentid"]);
                // Alice's pad sends its screen to the screen-view service.
                using (var screen = new TcpClient("127.0.0.1", ((ScreenViewService)JApplication.Current.ViewService).Port))
                {
                    ScreenViewServiceTests.SendImage(screen.GetStream(), 64, 48);
                    Assert.True(SpinWait.SpinUntil(() => Preview.GetPage(PreviewType.ScreenView, 0, false).Visiable, 10000));
                }
                room.Teacher.Ok(100005);
                alice.Push(JProtocol.MSG_CLOSING_MULTI_DISPLAY);
                room.Teacher.Ok(100007, new { rtype = 1, rstudentid = bob.UserId });
                Assert.Equal(bob.UserId, (string)bob.Push(JProtocol.MSG_WATCH_SCREEN)["pstudentid"]);

                string note = Path.Combine(lesson.WorkingDir, "note.tbk");
                File.WriteAllText(note, "note");
                alice.Ok(100001, new { rstudentid = alice.UserId, rcount = 1, rfilepath = note, rusetime = 60, rfiletype = ".tbk" });
                Assert.NotEmpty((string)room.Teacher.Ok(100046, new { rtaskid = "150F790F6848457C9B84B06B010E56B9", rstudentid = alice.UserId })["panswer"]);
                Assert.True((bool)bob.Ok(100025, new { rstudentid = bob.UserId, rtype = (int)ClassRealizeType.Little }));

                // A student's work that isn't there is not previewed.
                Assert.NotEmpty(room.Teacher.Refused(100032, new { rtype = (int)LessionPreviewType.TimelyTesting, rpackid = "test-1", rstudentid = alice.UserId }));
                room.Teacher.Ok(100030);
                bob.Push(JProtocol.MSG_CLOSING_MULTIPREVIEW);

                room.Teacher.Ok(300011, new { rweburl = "http://example.org/a", rstudents = new[] { new { rstudentid = bob.UserId } } });
                Assert.Equal("http://example.org/a", (string)bob.Push((int)ResponseCommandType.StudentOpenWebUrl)["rweburl"]);
                room.Teacher.Ok(300012, new { rstudents = new[] { new { rstudentid = alice.UserId, renable = 1 } } });
                Assert.Equal(1, (int)alice.Push((int)ResponseCommandType.StudentNetworkPermission)["renable"]);
                room.Teacher.Ok(300013, new { rweburl = "http://example.org/a" });
                alice.Push((int)ResponseCommandType.RetrieveWebUrl);
            }
        }

        [Fact]
        public void ScoresMakeTheLeaderboard_TheClassIsEvaluated_AndEnds()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                Pad bob = room.Student("Bob");

                room.Teacher.Ok(100045, new { rtaskid = "task-1", rfromid = "teacher-1", rtoid = alice.UserId, rpoint = 70 });
                Assert.Equal(70, (int)alice.Push(JProtocol.MSG_SET_SCORE)["pmark"]);
                room.Teacher.Ok(100045, new { rtaskid = "task-1", rfromid = "teacher-1", rtoid = bob.UserId, rpoint = 90 });
                JToken board = room.Teacher.Ok(100047, new { rtaskid = "task-1" });
                Assert.Equal(new[] { bob.UserId, alice.UserId }, board["preview"].Select(r => (string)r["userid"]));

                room.Teacher.Ok(100034);
                alice.Push(JProtocol.MSG_EVALUATION);
                bob.Push(JProtocol.MSG_EVALUATION);
                alice.Ok(100035, new { rstudentid = alice.UserId, rpoint = 80f });
                bob.Ok(100035, new { rstudentid = bob.UserId, rpoint = 60f });
                // The countdown on the teacher's screen ends: the teacher's pad gets the average, pushed from the page's event.
                Preview.GetPage(PreviewType.Countdown, -1, false).Close();
                Assert.Equal(70f, (float)room.Teacher.Push(JProtocol.MSG_EVALUATIONRESULT)["paveragescore"]);

                room.Teacher.Ok(100036);
                // Three seconds later, from an observable: the whiteboard is told and the class ends.
                room.Board.Push(JProtocol.MSG_EVALUATION);
                Assert.True(SpinWait.SpinUntil(() => !ClassConfig.Instance.ClassInProcessing, 10000));
                Pad late = room.Connect("pad-Dan");
                Assert.NotEmpty(late.Refused(300008, new { rname = "Dan" }));
                Assert.Equal((int)ResumeErrorCode.UserError, (int)late.Ok(300003, new { ruserid = alice.UserId })["pstatus"]);
            }
        }

        [Fact]
        public void LockingAScreen_AppendsItsCodeToTheUsageRecord()
        {
            string record = LogCollMessage.GetPathName(LogCollType.nums);
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Student("Alice");
                int before = LogCollMessage.GetFileContent(record).Length;
                room.Teacher.Ok(100012, new { rtype = 1, rstudentid = alice.UserId });
                Assert.Contains(",20000602,智动课堂,通用,工具,锁屏", LogCollMessage.GetFileContent(record).Substring(before));
            }
        }
    }
}
