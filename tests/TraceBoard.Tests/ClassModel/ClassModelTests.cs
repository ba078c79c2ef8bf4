using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Tests.Core;
using WelneZo.LogNumAttribute;
using Xunit;

namespace TraceBoard.Tests.ClassModel
{
    /// <summary>
    /// The class model (TraceBoard.Models.ClassModel) through ClassroomFacade.Instance, as the controllers and the tray form
    /// call it, on MariaDB (database traceboard_tests_classmodel) and behind the licence check (no
    /// licence here). Each test begins its lesson from WelneZo's begin-class request.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class ClassModelTests : IClassFixture<ClassModelFixture>
    {
        private readonly ClassModelFixture _fixture;

        public ClassModelTests(ClassModelFixture fixture)
        {
            _fixture = fixture;
        }

        private static ClassroomFacade Facade
        {
            get { return ClassroomFacade.Instance; }
        }

        [Fact]
        public void AnOnlineLessonImportsTheRosterAndGroupsOfTheClassDataFolder()
        {
            _fixture.BeginLesson(ClassMode.Online);

            // The roster names stu-1 twice: the import goes on past the repeat.
            Assert.Equal("张三", Facade.UserManagement.GetUser("stu-1").UserName);
            Assert.Equal("李四", Facade.UserManagement.GetUser("stu-2").UserName);
            Assert.Equal("stu-2", Facade.UserManagement.GetUserByVoteid("vote-2").UserId);
            Assert.Equal(2, Facade.UserManagement.GetGroupID("stu-2"));
            Assert.Equal(new[] { "stu-1" }, Facade.Lession.GetGroupStudents("1").Select(u => u.UserId));
            Assert.Equal((int)GroupState.Grouped, Facade.ClassRoom.GroupState);
            // The licence-slot count the pads' log-on is checked against (config's stucount, at least 5).
            Assert.Equal(30, ClassConfig.Instance.FreeStuCount);
            Assert.True(ClassConfig.Instance.ClassInProcessing);

            // Taken in again: the photo folder's 0.zip and students.xml of the first time are made anew, not packed or listed.
            OnlineUtil.Instance.InitClassData();
            Assert.Empty(XElement.Load(Path.Combine(Common.GetStudentPhotoDir(), "students.xml")).Elements());
        }

        [Fact]
        public void TheTeacherLogsOnOnceToTheLessonInProgress()
        {
            _fixture.BeginLesson(ClassMode.Online);

            var info = Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "T001", "");
            Assert.Equal("lesson-1", info.plessionid);
            Assert.Equal("一班", info.pclassname);
            Assert.Equal(1, info.pisgroup);
            Assert.Equal(2, info.pstudents.Count);
            Assert.Equal("teacher-1", Facade.ClassRoom.Teacher.UserId);
            Assert.Equal("10.0.0.2", Facade.ClassRoom.TeacherAddress);
            // Another device while the teacher is online, and a teacher number not the lesson's.
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OnlineTeacherLogOn(12, "10.0.0.3", "other-sid", "", ""));
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OnlineTeacherLogOn(12, "10.0.0.3", "teacher-sid", "T002", ""));
        }

        [Fact]
        public void StudentsOfTheRosterLogOnOnlineWithTheirPassword()
        {
            _fixture.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "", "");

            var info = Facade.UserManagement.OnlineStudentLogOn(21, "10.0.0.21", "pad-1", "zhangsan", "123456", "2.0");
            Assert.Equal("stu-1", info.pstudentid);
            Assert.Equal(1, info.pteacherislogin);
            Assert.Equal(1, info.pgroupid);
            Assert.Equal(new[] { "stu-1" }, info.pstudents.Select(s => s.pstudentid));
            // The student number also names the student.
            Assert.Equal("stu-2", Facade.UserManagement.OnlineStudentLogOn(22, "10.0.0.22", "pad-2", "S002", "654321", "2.0").pstudentid);
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OnlineStudentLogOn(23, "10.0.0.23", "pad-3", "zhangsan", "wrong", "2.0"));
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OnlineStudentLogOn(23, "10.0.0.23", "pad-3", "nobody", "123456", "2.0"));
            // The same student from another pad while online.
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OnlineStudentLogOn(23, "10.0.0.23", "pad-3", "zhangsan", "123456", "2.0"));

            Facade.UserManagement.LogOut(22);
            Assert.Equal(new[] { "stu-1" }, Facade.ClassRoom.OnlineStudents.Select(u => u.UserId));
            Assert.Equal(2, Facade.ClassRoom.AllStudents.Count);
        }

        [Fact]
        public void AStudentLoggingOnAgainFromAnotherPadIsCachedWithTheNewConnection()
        {
            _fixture.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "", "");
            Facade.UserManagement.OnlineStudentLogOn(21, "10.0.0.21", "pad-1", "zhangsan", "123456", "2.0");
            Facade.UserManagement.LogOut(21);

            Facade.UserManagement.OnlineStudentLogOn(24, "10.0.0.24", "pad-4", "zhangsan", "123456", "2.0");
            // The status monitor pings and logs out by the cached connection.
            var cached = Facade.ClassRoom.UserCached.Where(u => u.UserId == "stu-1").ToList();
            Assert.NotEmpty(cached);
            Assert.All(cached, u => Assert.Equal(24, u.ConnectionId));
        }

        [Fact]
        public void StudentsLogOnOfflineByNameOnlyWhileALessonIsInProgress()
        {
            _fixture.BeginLesson(ClassMode.Offline);
            var teacher = Facade.UserManagement.OfflineTeacherLogOn(11, "10.0.0.2", "teacher-sid");
            Assert.Equal("teacher-1", teacher.pteacherid);
            Assert.Equal((int)BeginClassMode.Class, teacher.pclassmode);

            var alice = Facade.UserManagement.OfflineStudentLogOn(31, "10.0.0.31", "pad-a", "Alice", "2.0");
            Assert.Equal("Alice", alice.pstudentname);
            Assert.Equal(1, alice.pteacherislogin);
            Assert.Equal(alice.pstudentid, Facade.UserManagement.OfflineStudentLogOn(32, "10.0.0.32", "pad-a", "Alice", "2.0").pstudentid);
            // The name is taken by another pad.
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OfflineStudentLogOn(33, "10.0.0.33", "pad-b", "Alice", "2.0"));

            Facade.Lession.EndClass();
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OfflineStudentLogOn(34, "10.0.0.34", "pad-c", "Bob", "2.0"));
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OfflineTeacherLogOn(11, "10.0.0.2", "teacher-sid"));
        }

        [Fact]
        public void ALessonInProgressKeepsItsStatusValues()
        {
            _fixture.BeginLesson(ClassMode.Online);

            Assert.Equal(LessionStatusType.InProcessing, Facade.Lession.GetLessonStatus("sid", "lesson-1"));
            Assert.Equal(LessionStatusType.ErrorLessionid, Facade.Lession.GetLessonStatus("sid", "lesson-2"));
            Assert.Equal((int)ClassMode.Online, Facade.Lession.GetClassMode());
            Assert.Equal("lesson-1", Facade.Lession.GetLessionID());
            Assert.True(Facade.Lession.SetCurrentLessonStatusValue(LessonStatusValues.PageNumber, 5));
            Assert.True(Facade.Lession.SetCurrentLessonStatusValue(LessonStatusValues.ExaminationId, "exam-1"));
            Assert.Equal(5, Facade.Lession.GetCurrentLessonStatusValue<int>(LessonStatusValues.PageNumber));
            Assert.Equal("exam-1", Facade.Lession.GetCurrentLessonStatusValue<string>(LessonStatusValues.ExaminationId));
            Assert.False(Facade.Lession.SetCurrentLessonStatusValue(LessonStatusValues.Browse, 3));
            Assert.Throws<ClassModelException>(() => Facade.Lession.GetCurrentLessonStatusValue<int>(LessonStatusValues.Browse));
            Assert.Equal("Quiz", Facade.Lession.GetExamintionContent("exam-1").paname);
            // A new lesson is refused while this one is in progress.
            Assert.Throws<ClassModelException>(() => _fixture.BeginLesson(ClassMode.Online, BeginClassMode.CreateNew));
        }

        [Fact]
        public void ALessonIsEvaluatedAndEndedAndANewOneBegins()
        {
            _fixture.BeginLesson(ClassMode.Offline);
            Facade.UserManagement.OfflineTeacherLogOn(11, "10.0.0.2", "teacher-sid");
            string alice = Facade.UserManagement.OfflineStudentLogOn(31, "10.0.0.31", "pad-a", "Alice", "2.0").pstudentid;

            Assert.True(Facade.ClassRoom.EvaluateLession(alice, ClassRealizeType.Little));
            Assert.Equal((float)ClassRealizeType.Little, Facade.ClassRoom.GetEvaluationStatistics("", "teacher-1"));
            Assert.Throws<ClassModelException>(() => Facade.ClassRoom.EvaluateLession("nobody", ClassRealizeType.Fully));

            Facade.Preview.GetPage(PreviewType.File, -1, true).Open("notes.html");
            Facade.Lession.EndClass();

            Assert.False(ClassConfig.Instance.ClassInProcessing);
            Assert.Null(Facade.Lession.GetLessionID());
            Assert.Empty(Facade.ClassRoom.AllTypeStudents);
            Assert.False(Facade.Preview.PageExists(PreviewType.File));
            Assert.False(Directory.Exists(Path.Combine(ClassConfig.Instance.ClassDir, "lesson-1")));

            _fixture.BeginLesson(ClassMode.Offline, BeginClassMode.CreateNew);
            Assert.Equal(LessionStatusType.InProcessing, Facade.Lession.GetLessonStatus("sid", "lesson-1"));
        }

        [Fact]
        public void TheLessonsUsageDataCountsEachStudentsOwnAnswersToSelfStudyAndPreviewPapers()
        {
            _fixture.BeginLesson(ClassMode.Offline);
            Facade.UserManagement.OfflineTeacherLogOn(11, "10.0.0.2", "teacher-sid");
            string alice = Facade.UserManagement.OfflineStudentLogOn(31, "10.0.0.31", "pad-a", "Alice", "2.0").pstudentid;
            string bob = Facade.UserManagement.OfflineStudentLogOn(32, "10.0.0.32", "pad-b", "Bob", "2.0").pstudentid;
            Facade.ClassRoom.TeacherTasks.Add(new TeacherTaskEntity { ptaskid = "self-1", taskfrom = 0, tasktype = 4 });
            Facade.ClassRoom.TeacherTasks.Add(new TeacherTaskEntity { ptaskid = "preview-1", taskfrom = 1, tasktype = 4 });
            Facade.ClassRoom.AlerdySendTeacherExam.Add(new TeacherSendExam { examid = "self-1", questionid = "q1",
                students = new List<StudentAnswer> { new StudentAnswer { userid = alice, answer = "A" } } });
            Facade.ClassRoom.AlerdySendTeacherExam.Add(new TeacherSendExam { examid = "preview-1", questionid = "q1",
                students = new List<StudentAnswer> { new StudentAnswer { userid = bob, answer = "B" } } });

            Facade.Lession.EndClass();

            JToken selfStudy = JObject.Parse(File.ReadAllText(LogCollMessage.GetPathName(LogCollType.lessondataanalysis)))["Body"]["Trace01"];
            Assert.Equal(new[] { 1, 0 }, new[] { alice, bob }.Select(id => (int)selfStudy["E01"].Single(s => (string)s["StuID"] == id)["FinalNum"]));
            Assert.Equal(new[] { 0, 1 }, new[] { alice, bob }.Select(id => (int)selfStudy["E02"].Single(s => (string)s["StuID"] == id)["FinalNum"]));
        }

        [Fact]
        public void AnAnswerToAQuestionIsReadFromTheStudentsLatestAnswerSheet()
        {
            _fixture.BeginLesson(ClassMode.Offline);
            Facade.UserManagement.OfflineTeacherLogOn(11, "10.0.0.2", "teacher-sid");
            string alice = Facade.UserManagement.OfflineStudentLogOn(31, "10.0.0.31", "pad-a", "Alice", "2.0").pstudentid;
            // The sheets' resource ids are random, so several are handed in, the last one answering E.
            foreach (string answer in new[] { "A", "B", "C", "D", "E" })
                Facade.Lession.UploadExaminationAnswer(new StudentExamintionAnswerNew { anuuid = "exam-1", anstuid = alice, ans = new List<Answer> { new Answer { anmainitem = new List<AnswerMainItem> {
                    new AnswerMainItem { anpaqamainitem = new List<AnswerItem> { new AnswerItem { anpaqacloudnum = "q1", ancont = answer } } } } } } }, false, DateTime.UtcNow.Ticks, "exam-1");

            Assert.Equal("E", Facade.Lession.GetExaminationQuestionAnswer(alice, "exam-1", "q1"));
        }

        [Fact]
        public void ScoresPraiseAndTheLeaderboardAreKept()
        {
            _fixture.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineTeacherLogOn(11, "10.0.0.2", "teacher-sid", "", "");

            Facade.Lession.PraiseStudent("stu-2", 1);
            Facade.Lession.PraiseStudent("stu-2", 1);
            Facade.Lession.PraiseStudent("stu-1", 1);
            var ranks = Facade.Lession.GetPriseRankList();
            Assert.Equal(new[] { "stu-2", "stu-1" }, ranks.Select(r => r.StudentID));
            Assert.Equal(new[] { 1, 2 }, ranks.Select(r => r.Ranking));
            Assert.Equal(new[] { 1, 2 }, Facade.Lession.GetGroupPriseRankListData().OrderBy(g => g.GroupID).Select(g => g.PriseCount));

            Facade.Lession.SetScore("task-1", "teacher-1", "stu-1", 95);
            Facade.Lession.SetScore("task-1", "teacher-1", "stu-2", 90);
            Facade.Lession.SetScore("task-1", "teacher-1", "stu-1", 70);
            var board = Facade.Lession.GetLeaderboardData("task-1");
            Assert.Equal(new[] { "stu-2", "stu-1" }, board.preview.Select(r => r.userid));
            Assert.Equal("90", board.preview[0].score);

            // One score per scorer and scene.
            Assert.True(Facade.ClassRoom.Evaluate("ScoreBetweenStudents", "task-2", "stu-1", "stu-2", 80));
            Assert.False(Facade.ClassRoom.Evaluate("ScoreBetweenStudents", "task-2", "stu-1", "stu-2", 60));
            Assert.Equal(80f, Facade.ClassRoom.GetEvaluationStatistics("task-2", "stu-2"));
            Assert.Throws<ClassModelException>(() => Facade.ClassRoom.Evaluate("ScoreBetweenStudents", "task-2", "nobody", "stu-2", 60));
        }

        [Fact]
        public void TheClassDataIsSavedAndReloaded()
        {
            _fixture.BeginLesson(ClassMode.Online);
            Facade.UserManagement.OnlineStudentLogOn(21, "10.0.0.21", "pad-1", "zhangsan", "123456", "2.0");
            Facade.ClassRoom.Current.CurrentPageNumber = 9;
            Facade.ClassData.Serialize();

            // What the server had in memory is lost, as at a restart (the logged-on students stay cached).
            Facade.ClassRoom.Current.CurrentPageNumber = 1;
            ClassConfig.Instance.ClassInProcessing = false;
            Facade.ClassData.Deserialize();

            Assert.Equal(9, Facade.ClassRoom.Current.CurrentPageNumber);
            Assert.Equal((int)ClassMode.Online, Facade.ClassRoom.Current.ClassMode);
            Assert.True(ClassConfig.Instance.ClassInProcessing);
            Assert.True(Facade.ClassData.HasLessonData);
            Assert.Equal(new[] { "stu-1" }, Facade.ClassRoom.UserCached.Where(u => u.UserType == 0).Select(u => u.UserId));
        }

        [Fact]
        public void ALessonWithoutItsPackageConfigIsNotBegun()
        {
            string empty = Path.Combine(Path.GetTempPath(), "classmodel-empty-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(empty);

            Assert.Throws<ClassModelException>(() => _fixture.BeginLesson(ClassMode.Offline, BeginClassMode.Restart, empty));
            Assert.Throws<ClassModelException>(() => Facade.UserManagement.OfflineStudentLogOn(34, "10.0.0.34", "pad-c", "Bob", "2.0"));
        }
    }
}
