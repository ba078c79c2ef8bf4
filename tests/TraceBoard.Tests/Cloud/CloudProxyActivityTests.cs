using System;
using System.IO;
using System.Linq;
using System.Threading;
using TraceBoard.Models.CloudProxy;
using TraceBoard.Models.Enums;
using Xunit;

namespace TraceBoard.Tests.Cloud
{
    /// <summary>
    /// The class server's cloud calls (TraceBoard.Models.CloudProxy's CloudProxyActivity) against the stand-in.
    /// </summary>
    [Collection("Cloud")]
    public class CloudProxyActivityTests
    {
        private readonly CloudFixture cloud;

        public CloudProxyActivityTests(CloudFixture cloud)
        {
            this.cloud = cloud;
        }

        [Fact]
        public void GetClassStudents_ListsTheClassRoster()
        {
            var students = cloud.Activity.GetClassStudents(cloud.Sid, "class-1");
            Assert.Equal(new[] { "张三", "李四" }, students.parray.Select(s => s.pname));
        }

        [Fact]
        public void LogOn_WithTheStudentsPassword_GivesTheStudentAndClass()
        {
            var user = cloud.Activity.LogOn(cloud.Sid, "zhangsan", "zhangsan");
            Assert.Equal("stu-1", user.puserid);
            Assert.Equal("class-1", user.pclassid);
            Assert.Throws<CloudProxyException>(() => cloud.Activity.LogOn(cloud.Sid, "zhangsan", "wrong"));
        }

        [Fact]
        public void Calls_WithASidTheCloudNeverGaveOut_AreRefused()
        {
            Assert.Throws<CloudProxyException>(() => cloud.Activity.GetClassStudents("forged", "class-1"));
        }

        [Fact]
        public void GetClassGroup_ReturnsTheLastGroupFile()
        {
            Assert.Equal("<group name=\"new\" />", cloud.Activity.GetClassGroup(cloud.Sid, "course-1", "class-1", "uuid-1"));
        }

        [Fact]
        public void LessonStatus_SetThroughTheUploadCache_IsReadBack()
        {
            Assert.Equal(LessonCloudStatusType.Completed, cloud.Activity.GetLessionStatus(cloud.Sid, "lesson-done"));
            cloud.Activity.SetLessionStatus(cloud.Sid, "lesson-status", LessionStatusType.InProcessing, "语文", "第一课", 0, 0, 2, "c1");
            Assert.True(SpinWait.SpinUntil(() => cloud.Activity.GetLessionStatus(cloud.Sid, "lesson-status") == LessonCloudStatusType.InProcessing, 10000));
        }

        [Fact]
        public void GradeStudent_IsKeptForTheLesson()
        {
            cloud.Activity.GradeStudent(cloud.Sid, "lesson-grade", "stu-1", "张三", 90, 42);
            Assert.Equal(90, (int)cloud.Data("lessons.lesson-grade.grades[0].rcent"));
        }

        [Fact]
        public void DownloadCloudResource_UnzipsTheResource()
        {
            string dir = Path.Combine(cloud.DataDir, "unzipped");
            cloud.Activity.DownloadCloudResource(cloud.Sid, CloudResourceType.Teacher_Lession, "res-1", response => response.Unzip(dir));
            Assert.Equal("page one", File.ReadAllText(Path.Combine(dir, "lesson", "page1.txt")));
        }

        [Fact]
        public void PreviousHomework_GivesThePublicationAndEachAnswer()
        {
            var states = cloud.Activity.GetPreviousHomeworkResult(cloud.Sid, "teacher-1", "class-1", "course-1", "lesson-1");
            Assert.Equal("paper-1", states.paid);
            Assert.Equal("stu-1", states.parray.Single().pstuid);

            var answer = cloud.Activity.GetPreHomeworkResultDetail(cloud.Sid, "lesson-1", states.paid, "stu-1");
            Assert.Equal("8", answer.angetscore);
            Assert.Equal(1, answer.ans[0].anmainitem[0].anpaqamainitem[0].anisright);
        }

        [Fact]
        public void PreviousHomework_OfALessonWithoutPublication_Throws()
        {
            var e = Assert.Throws<CloudProxyException>(() => cloud.Activity.GetPreviousHomeworkResult(cloud.Sid, "teacher-1", "class-1", "course-1", "lesson-none"));
            Assert.Equal("Lession has no publish record.", e.Message);
        }

        [Fact]
        public void PreviousGuidance_ListsTheGuidanceAnswers()
        {
            var states = cloud.Activity.GetPreviousGuidanceResult(cloud.Sid, "teacher-1", "class-1", "course-1", "lesson-1");
            Assert.Equal("stu-2", states.parray.Single().pstuid);
        }
    }
}
