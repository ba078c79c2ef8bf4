using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Stubs.Cloud;
using TraceBoard.Models;
using TraceBoard.Models.Enums;
using TraceBoard.Tests.ClassModel;
using TraceBoard.Tests.Controllers;
using TraceBoard.Tests.Core;
using WelneZo;
using WelneZo.BeginClassLib;
using Xunit;

namespace TraceBoard.Tests.BeginClass
{
    /// <summary>
    /// The hand-over of the begin-class flow to the tests' class server (TraceBoard.Controllers's LessionController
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

        /// <summary>
        /// A platform lesson without a package, opened as the class service opens it (`-play
        /// lesson.json`, the opener's parent named TraceClassService) against the cloud stand-in:
        /// the empty package made and uploaded gives the lesson its id and the class server
        /// begins it on that package's courseware.
        /// </summary>
        [Fact]
        public void APlatformLessonWithoutPackageBeginsOnAnUploadedEmptyPackage()
        {
            // No lesson in progress, whose restart the opener would ask for in a message box.
            lesson.BeginLesson(TraceBoard.Models.Enums.ClassMode.Offline);
            ClassroomFacade.Instance.Lession.EndClass();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string folder = Path.Combine(Path.GetTempPath(), "opener-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "cloud", "files"));
            File.WriteAllText(Path.Combine(folder, "cloud", "files", "group.xml"), "<group id=\"1\" name=\"g\"><student id=\"stu-1\" /></group>");
            File.Copy(Path.Combine(bin, "WelneZo.TbpOpenSelector.exe"), Path.Combine(folder, "WelneZo.TbpOpenSelector.exe"));
            XDocument config = XDocument.Load(Path.Combine(bin, "WelneZo.TbpOpenSelector.exe.config"));
            config.Descendants("add").Single(a => (string)a.Attribute("key") == "ClassServerPort").SetAttributeValue("value", server.Port);
            config.Save(Path.Combine(folder, "WelneZo.TbpOpenSelector.exe.config"));
            // The class service's stand-in: timeout under that name runs the opener as its child.
            Process.Start("cp", "/usr/bin/timeout " + Path.Combine(folder, "TraceClassService")).WaitForExit();
            var cloud = new CloudServer(Path.Combine(folder, "cloud"), TcpPort.Free(), TcpPort.Free());
            cloud.Start();
            try
            {
                string sid = BeginClassFlowTests.Sid(cloud);
                File.WriteAllText(Path.Combine(folder, "lesson.json"), new JObject
                {
                    ["ip"] = "127.0.0.1", ["httpport"] = cloud.HttpPort.ToString(), ["socketport"] = cloud.TcpPort.ToString(),
                    ["coursejson"] = new JObject { ["sid"] = sid, ["lessonid"] = "", ["lessonstatus"] = 0, ["pointid"] = "point-9", ["pointname"] = "新课" },
                    ["userlgnjson"] = new JObject
                    {
                        ["puserid"] = "teacher-9", ["prealname"] = "王老师", ["plgnname"] = "wang",
                        ["parraywait"] = new JArray(new JObject { ["pclassid"] = "class-9", ["pclassname"] = "九班", ["pcourseid"] = "course-9", ["pstarttime"] = 1, ["pendtime"] = 2 }),
                    },
                    ["pstudents"] = new JArray(new JObject { ["psid"] = "stu-1", ["pname"] = "张三", ["psex"] = "1" }),
                    ["pgroups"] = new JArray(new JObject { ["presurl"] = cloud.BaseUrl + "files/group.xml", ["puploadtime"] = 1 }),
                }.ToString());
                var start = new ProcessStartInfo(Path.Combine(folder, "TraceClassService"), "120 mono WelneZo.TbpOpenSelector.exe -play lesson.json")
                {
                    WorkingDirectory = folder,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                start.EnvironmentVariables["MONO_PATH"] = bin;

                string output;
                using (new MachineWideLock("TraceClass"))
                using (Process opener = Process.Start(start))
                {
                    opener.StandardInput.Close();
                    output = opener.StandardOutput.ReadToEnd() + opener.StandardError.ReadToEnd();
                    opener.WaitForExit();
                }

                string lessonId;
                lock (cloud.Data)
                    lessonId = (string)cloud.Data["uploads"].Single(u => (int)u["command"] == 80015)["lessonid"];
                using (var board = new Pad(server.Port, "welnezo"))
                {
                    board.Ok(400001, new { rosver = "Unix", rpubver = "1.0", rchannel = "0" });
                    Assert.True(LessionStatusType.InProcessing == (LessionStatusType)(int)board.Ok(400003, new { lessonid = lessonId })["plessonstatue"], output);
                }
            }
            finally
            {
                cloud.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
