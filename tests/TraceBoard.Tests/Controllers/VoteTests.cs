using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TraceBoard.Controllers;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// The clickers of VoteController (V1, the SWHidApi stand-in: card presses are lines written to
    /// its input file) in buzz-in and choice, started by the teacher's pad over TCP. Alice's card is
    /// 7A120 (0000500000), Bob's 1F (0000000031), bound to them as the roster's clicker numbers.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class VoteTests : IClassFixture<ClassModelFixture>, IDisposable
    {
        private readonly CoreServerFixture server;
        private readonly ClassModelFixture lesson;
        private readonly string input = Path.Combine(Path.GetTempPath(), "SWHidApi-" + Guid.NewGuid().ToString("N") + ".input");

        public VoteTests(CoreServerFixture server, ClassModelFixture lesson)
        {
            this.server = server;
            this.lesson = lesson;
            Environment.SetEnvironmentVariable("SWHID_INPUT", input);
        }

        public void Dispose()
        {
            TraceBoard.Vote.VoteOperator.Instance.CloseDevice();
            File.Delete(input);
        }

        private Classroom Begin(out Pad alice, out Pad bob)
        {
            var room = new Classroom(server, lesson, ClassMode.Offline);
            alice = room.Student("Alice");
            bob = room.Student("Bob");
            Assert.True(ClassroomFacade.Instance.UserManagement.UpdateStuInfo(alice.UserId, "0000500000"));
            Assert.True(ClassroomFacade.Instance.UserManagement.UpdateStuInfo(bob.UserId, "0000000031"));
            return room;
        }

        [Fact]
        public void BuzzIn_TheFirstCardWins_IsRecorded_ItsStudentIsTold_AndTheTeacherUpdated()
        {
            Pad alice, bob;
            using (Classroom room = Begin(out alice, out bob))
            {
                room.Teacher.Ok(500805, new { rtype = (int)QuestionAnswerType.PreemptiveAnswer, rtaskid = "q-buzz" });
                bob.Push((int)ResponseCommandType.TimelyQuestion);
                alice.Push((int)ResponseCommandType.TimelyQuestion);

                File.AppendAllText(input, "7A120 B\n1F A\n");

                JToken won = room.Teacher.Push((int)ResponseCommandType.PreemptiveAnswerAndHandUpState);
                Assert.Equal(alice.UserId, (string)won["pstudentid"]);
                Assert.Equal(1, (int)alice.Push((int)ResponseCommandType.TimelyQuestion)["psuccess"]);
                JToken record = room.Teacher.Ok(100047, new { rtaskid = TimelyQuestionState.Instance.TimelyQuestionID });
                Assert.Equal(new[] { alice.UserId }, record["psubmit"].Select(s => (string)s["userid"]));
                Assert.Contains("SetStuName", ((PreviewWPF.PreviewPage)ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.PreemptiveAnswer, -1, false)).Calls);
                // The round is over: a pad's buzz-in comes too late.
                Assert.False((bool)bob.Ok(500806, new { rstudentid = bob.UserId }));
            }
        }

        [Fact]
        public void Choice_EachCardsAnswerIsRecordedAgainstItsStudent()
        {
            Pad alice, bob;
            using (Classroom room = Begin(out alice, out bob))
            {
                room.Teacher.Ok(500901, new { rtype = 2, rtaskid = "test-vote" });

                File.AppendAllText(input, "7A120 B\n1F C\n");

                Assert.Equal(alice.UserId, (string)room.Teacher.Push((int)ResponseCommandType.StudentFeedback)["pstudentid"]);
                Assert.Equal(bob.UserId, (string)room.Teacher.Push((int)ResponseCommandType.StudentFeedback)["pstudentid"]);
                Assert.Equal("B", ClassroomFacade.Instance.ClassRoom.GetTimelyTestStudentAnswer(alice.UserId));
                Assert.Equal("C", ClassroomFacade.Instance.ClassRoom.GetTimelyTestStudentAnswer(bob.UserId));
                JToken statistics = room.Teacher.Ok(500905);
                Assert.Equal(new[] { "B", "C" }, statistics["panswer"].Select(a => (string)a["pcontent"]));
                room.Teacher.Ok(500902);
            }
        }
    }
}
