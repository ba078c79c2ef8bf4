using System.Threading;
using Newtonsoft.Json.Linq;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel;
using TraceBoard.Models.Enums;
using TraceBoard.Models.License;
using TraceBoard.Models.Objects;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// Log-on and session (UserManagementController) over TCP on the tests' class server, behind the
    /// licence check (no licence: the free version with the lesson's student slots).
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class SessionTests : IClassFixture<ClassModelFixture>
    {
        private readonly CoreServerFixture server;
        private readonly ClassModelFixture lesson;

        public SessionTests(CoreServerFixture server, ClassModelFixture lesson)
        {
            this.server = server;
            this.lesson = lesson;
        }

        [Fact]
        public void APadGetsASidLogsOnOfflineIsToldItsVersionPingsAndIsKicked()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad alice = room.Connect("pad-Alice");
                Assert.NotEmpty((string)alice.Ok(300001, new { rosver = "Android 9", rpubver = "2.0", rchannel = "0" })["psid"]);
                alice.UserId = (string)alice.Ok(300008, new { rname = "Alice" })["pstudentid"];

                JToken logOn = room.Teacher.Push((int)ResponseCommandType.StudentState);
                Assert.Equal(alice.UserId, (string)logOn["rstudentid"]);
                Assert.Equal("Alice", (string)logOn["rstudentname"]);
                JToken version = alice.Ok(300004, new { rosver = "Android 9", rpubver = "2.0", rchannel = "0", rtype = (int)UserType.Student });
                Assert.Equal("2.1.0", (string)version["rresult"]);
                Assert.Equal((int)ClassMode.Offline, (int)version["rmode"]);
                Assert.True((bool)alice.Ok(300010, new { ruserid = alice.UserId }));

                Pad bob = room.Student("Bob");
                room.Teacher.Ok(300009, new { rstudentid = bob.UserId });
                bob.Push((int)ResponseCommandType.KickStudent);
                Assert.Null(ClassroomFacade.Instance.UserManagement.GetUser(bob.UserId));
            }
        }

        [Fact]
        public void AStudentLogsOnOnline_AndOnResumingGetsThePushesItMissed()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Online))
            {
                Pad dropped = room.Student("zhangsan", "123456");
                Assert.Equal("stu-1", dropped.UserId);
                Assert.Equal("stu-1", (string)room.Teacher.Push((int)ResponseCommandType.StudentState)["rstudentid"]);
                room.Teacher.Ok(100012, new { rtype = 1, rstudentid = "stu-1" });
                dropped.Push((int)ResponseCommandType.LockScreen);
                dropped.Dispose();

                // While the pad is away its screen is unlocked and locked again.
                room.Teacher.Ok(100013, new { rtype = 1, rstudentid = "stu-1" });
                room.Teacher.Ok(100012, new { rtype = 1, rstudentid = "stu-1" });

                Pad resumed = room.Connect("pad-zhangsan");
                JObject reply = resumed.Call(300003, new { ruserid = "stu-1" }, dropped.LastMessageId);
                Assert.Equal((int)ResumeErrorCode.Success, (int)reply["presp"]["pdata"]["pstatus"]);
                // Resent before the reply: the last lock, kept for the dropped connection.
                Assert.Contains(resumed.Received((int)ResponseCommandType.LockScreen), p => (string)p["rstudentid"] == "stu-1");
                Assert.Equal("stu-1", (string)room.Teacher.Push((int)ResponseCommandType.StudentState)["rstudentid"]);
            }
        }

        [Fact]
        public void StudentLogOn_IsRefusedWithoutStudentSlots_AfterExpiry_OverWifi_AndWithoutName()
        {
            using (var room = new Classroom(server, lesson, ClassMode.Offline))
            {
                Pad pad = room.Connect("pad-Carol");
                int slots = ClassConfig.Instance.FreeStuCount;
                NetworkResult network = ClassConfig.Instance.NetWorkResult;
                try
                {
                    ClassConfig.Instance.FreeStuCount = 0;
                    Assert.Contains("授权未成功", pad.Refused(300008, new { rname = "Carol" }));
                    ClassConfig.Instance.FreeStuCount = slots;
                    LicenseValidater.AuthType = AuthorizationType.ExpiredVersion;
                    Assert.Contains("已过期", pad.Refused(300006, new { rname = "zhangsan", rpwd = "123456" }));
                    LicenseValidater.AuthType = AuthorizationType.FreeVersion;
                    ClassConfig.Instance.NetWorkResult = NetworkResult.UseWireless;
                    Assert.Contains("无线网络", pad.Refused(300008, new { rname = "Carol" }));
                }
                finally
                {
                    ClassConfig.Instance.FreeStuCount = slots;
                    LicenseValidater.AuthType = AuthorizationType.FreeVersion;
                    ClassConfig.Instance.NetWorkResult = network;
                }
                Assert.Contains("rpwd", pad.Refused(300006, new { rname = "zhangsan", rpwd = "" }));
                Assert.Contains("ruserid", pad.Refused(300010, new { ruserid = "" }));
                JToken unknown = pad.Ok(300003, new { ruserid = "nobody" });
                Assert.Equal((int)ResumeErrorCode.UserError, (int)unknown["pstatus"]);
            }
        }

        [Fact]
        public void ASecondLesson_PingsItsPads_AndLogsOutASilentOne()
        {
            ClassConfig config = ClassConfig.Instance;
            IUsersStatusActivity status = ClassroomFacade.Instance.UserStatus;
            int period = config.SendPingPeriodicallySecond, offline = config.OfflineDurationSecond;
            config.UserstatusMonitorEnabled = true;
            config.SendPingPeriodicallySecond = 1;
            config.OfflineDurationSecond = 2;
            try
            {
                // The monitor as the program's start begins it.
                ClassroomFacade.Instance.UserStatus = new UsersStatusActivity();
                ClassroomFacade.Instance.UserStatus.StartUserStatusMonitor();
                using (var first = new Classroom(server, lesson, ClassMode.Offline))
                {
                    first.Teacher.Ok(100024);
                }
                using (var second = new Classroom(server, lesson, ClassMode.Offline))
                {
                    Pad alice = second.Student("Alice");
                    alice.Push((int)ResponseCommandType.SendPingToPad);
                    Assert.True(SpinWait.SpinUntil(() => !ClassroomFacade.Instance.UserManagement.GetUser(alice.UserId).IsOnline, 10000));
                }
            }
            finally
            {
                ClassroomFacade.Instance.UserStatus.StopUserStatusMonitor();
                ClassroomFacade.Instance.UserStatus = status;
                config.UserstatusMonitorEnabled = false;
                config.SendPingPeriodicallySecond = period;
                config.OfflineDurationSecond = offline;
            }
        }
    }
}
