using System;
using System.Collections.Generic;
using TraceBoard.Models;
using TraceBoard.Models.Enums;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Core;
using WelneZo;
using WelneZo.BeginClassLib;
using Xunit;

namespace TraceBoard.Tests.BeginClass
{
    /// <summary>
    /// The hand-over of the begin-class flow to the tests' class server (015's LessionController
    /// behind the licence check, as the tray form starts it), with the lesson of
    /// tests/ClassModel's package.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class BeginClassOnTheClassServerTests : IClassFixture<ClassModelFixture>
    {
        private readonly CoreServerFixture server;
        private readonly ClassModelFixture lesson;

        public BeginClassOnTheClassServerTests(CoreServerFixture server, ClassModelFixture lesson)
        {
            this.server = server;
            this.lesson = lesson;
        }

        [Fact]
        public void TheClassServerBeginsTheLessonOfThePackage()
        {
            AppSettings.Set("ClassServerPort", server.Port.ToString());
            Tb5DataHelper.LessionId = "lesson-1";
            Tb5DataHelper.TeacherSid = "teacher-1";
            Tb5DataHelper.Rsid = "teacher-sid";
            string workFolder = Tb5DataHelper.TbpWorkFolder;
            Tb5DataHelper.TbpWorkFolder = lesson.WorkingDir;
            var failures = new List<string>();
            var progress = new List<int>();
            var client = new BeginClassConnectionClient { TBPStemClassType = TBPStemClassTypes.Local };
            client.FailServer += failures.Add;
            client.ProgressChanged += progress.Add;
            // A lesson left running by another test is begun anew.
            client.WhenNeedUserCheckReClassModel += (sender, e) => System.Windows.Forms.DialogResult.Yes;

            try
            {
                client.GetClassState(IntPtr.Zero);
            }
            finally
            {
                Tb5DataHelper.TbpWorkFolder = workFolder;
            }

            Assert.Empty(failures);
            Assert.Contains(100, progress);
            Assert.Equal("lesson-1", ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<string>(LessonStatusValues.LessonId));
        }
    }
}
