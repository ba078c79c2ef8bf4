using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using Stubs.Cloud;
using TraceBoard.Models.Objects.Cloud;
using WelneZo;
using WelneZo.BeginClassLib;
using Xunit;

namespace TraceBoard.Tests.BeginClass
{
    [CollectionDefinition("BeginClass")]
    public class BeginClassCollection
    {
    }

    /// <summary>
    /// The begin-class flow of a lesson package, as the opener (WelneZo.TbpOpenSelector) runs it: with a process named
    /// TraceClassService for the class service and a peer speaking the class server's protocol.
    /// </summary>
    [Collection("BeginClass")]
    public class BeginClassFlowTests
    {
        private const string PackageId = "27B7581D4B4E44A3B781D711E0637011";

        /// <summary>
        /// A local package is unpacked into the work folder, its lesson read from config.yjs, its
        /// .ppt resource entry turned into the .pptx it holds, and the class begun on the server
        /// with that lesson, teacher and work folder.
        /// </summary>
        [Fact]
        public void LocalPackage_IsUnpackedReadAndHandedToTheClassServer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tbp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string package = Path.Combine(folder, "lesson.tbp");
            string config = "<?xml version=\"1.0\" encoding=\"utf-8\"?><config>"
                + "<base onlinetype=\"2\" pointid=\"point-7\" pointname=\"第七课\" lessionid=\"lesson-7\" teacherid=\"teacher-7\" classid=\"class-7\" courseid=\"course-7\" sid=\"sid-7\" />"
                + "<packages><package type=\"lession\" id=\"" + PackageId + "\"><resource id=\"" + PackageId + "\" name=\"第七课.ppt\" type=\".ppt\" /></package></packages></config>";
            using (var zip = new ZipFile(Encoding.UTF8))
            {
                zip.AddEntry("config.xml", config, Encoding.UTF8);
                zip.AddEntry("config.yjs", config, Encoding.UTF8);
                zip.AddEntry("lession/" + PackageId + "/" + PackageId + "/" + PackageId + ".pptx", "slides");
                zip.Save(package);
            }

            try
            {
                using (new RunningClassService())
                using (var peer = new ClassServerPeer(5))
                {
                    var progress = new List<long>();
                    string failure = null;
                    var flow = new BeginClassFlowController(new TbpOpenSelectParameters { TBPStemFrom = TBPStemFromTypes.Local, TBPFilePath = package });
                    flow.ProgressChanged += value => { lock (progress) progress.Add(value); };
                    flow.FailServer += message => failure = message;

                    flow.Start();

                    Assert.True(peer.StartClassAnswered.Wait(60000), failure);
                    Assert.Equal("lesson-7", (string)peer.Request(400003)["rparams"]["lessonid"]);
                    JToken start = peer.Request(400002)["rparams"];
                    Assert.Equal("lesson-7", (string)start["lessionid"]);
                    Assert.Equal("teacher-7", (string)start["teacherid"]);
                    Assert.Equal("sid-7", (string)start["teachersid"]);
                    Assert.Equal(Tb5DataHelper.TbpWorkFolder, (string)start["workingdir"]);
                    Assert.Equal(0, (int)start["online"]);
                    Assert.Equal(0, (int)start["mode"]);
                    Assert.Equal("slides", File.ReadAllText(Path.Combine(Tb5DataHelper.TbpWorkFolder, "lession", PackageId, PackageId, PackageId + ".pptx")));
                    XElement resource = XDocument.Load(Path.Combine(Tb5DataHelper.TbpWorkFolder, "config.yjs")).Root.Element("packages").Element("package").Element("resource");
                    Assert.Equal("第七课.pptx", (string)resource.Attribute("name"));
                    Assert.True(SpinWait.SpinUntil(() => { lock (progress) return progress.LastOrDefault() == 100; }, 10000));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A package that is no zip is reported through FailServer, and the class server is not
        /// asked anything.
        /// </summary>
        [Fact]
        public void BrokenPackage_IsReportedAndNothingIsHandedOver()
        {
            string package = Path.Combine(Path.GetTempPath(), "broken-" + Guid.NewGuid().ToString("N") + ".tbp");
            File.WriteAllText(package, "no zip");
            try
            {
                using (new RunningClassService())
                using (var peer = new ClassServerPeer(5))
                {
                    var failed = new ManualResetEventSlim();
                    string failure = null;
                    var flow = new BeginClassFlowController(new TbpOpenSelectParameters { TBPStemFrom = TBPStemFromTypes.Local, TBPFilePath = package });
                    flow.FailServer += message => { failure = message; failed.Set(); };

                    flow.Start();

                    Assert.True(failed.Wait(60000));
                    Assert.Equal("载入课件出错，请稍后重试。", failure);
                    Assert.Empty(peer.Requests);
                }
            }
            finally
            {
                File.Delete(package);
            }
        }

        /// <summary>
        /// A platform lesson's package download that breaks off is taken up again when the error
        /// handler lets the flow go on before it returns, as after a modal dialog; the whole (here
        /// no zip) package then reaches the unpacking.
        /// </summary>
        [Fact]
        public void BrokenPackageDownload_ContinuedWithinTheErrorHandler_IsResumed()
        {
            byte[] package = Encoding.ASCII.GetBytes(new string('x', 300000));
            int port;
            HttpListener listener = WebFileDownloaderTests.ServeBreakingOffOnce(package, new List<string>(), out port);

            string savePath = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"), "lesson.tbp");
            try
            {
                using (new RunningClassService())
                {
                    var failed = new ManualResetEventSlim();
                    string failure = null;
                    var downloader = new WebFileDownloader("http://127.0.0.1:" + port + "/getfile.shtml?ftype=11&lessonid=lesson-1", savePath);
                    var lesson = PrepareLessonsInfoEntity.CreateInstance(new JObject { ["coursejson"] = new JObject { ["lessonid"] = "lesson-1", ["lessonstatus"] = 1 } }.ToString());
                    var flow = new BeginClassFlowController(new TbpOpenSelectParameters { TBPStemFrom = TBPStemFromTypes.FPLessons, PLInfo = lesson }, downloader);
                    flow.WhenNeedShowTbpDownError += (sender, e) => flow.Recover_BeginClass_Flow_TbpDownError();
                    flow.FailServer += message => { failure = message; failed.Set(); };

                    downloader.Start();
                    flow.Start();

                    Assert.True(failed.Wait(60000));
                    Assert.Equal("载入课件出错，请稍后重试。", failure);
                    Assert.Equal(package, File.ReadAllBytes(savePath));
                }
            }
            finally
            {
                listener.Close();
                Directory.Delete(Path.GetDirectoryName(savePath), true);
            }
        }

        /// <summary>
        /// A session id the cloud stand-in gave out, as a client asks for one.
        /// </summary>
        internal static string Sid(CloudServer cloud)
        {
            using (var web = new WebClient())
                return (string)JObject.Parse(web.UploadString(cloud.BaseUrl + "webapi/api/Common/GetSidRest",
                    "{\"rpver\":\"V1.0\",\"rpid\":100001,\"rkey\":\"traceboard\",\"rparams\":{\"rosver\":\"linux\",\"rpubver\":\"1\",\"rchannel\":\"0\"}}"))["presp"]["pdata"]["psid"];
        }

        /// <summary>
        /// A platform lesson without a package: an empty package is made and uploaded to the cloud,
        /// which gives the lesson its id; the class data come into the work folder and the class
        /// is begun online with that lesson.
        /// </summary>
        [Fact]
        public void PlatformLessonWithoutPackage_GetsAnEmptyUploadedPackageAndBegins()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dataDir, "files"));
            File.WriteAllText(Path.Combine(dataDir, "files", "group.xml"), "<group name=\"g\" />");
            var cloud = new CloudServer(dataDir, TcpPort.Free(), TcpPort.Free());
            cloud.Start();
            try
            {
                string sid = Sid(cloud);
                string classId = "class-" + Guid.NewGuid().ToString("N");
                PrepareLessonsInfoEntity lesson = PrepareLessonsInfoEntity.CreateInstance(new JObject
                {
                    ["ip"] = "127.0.0.1", ["httpport"] = cloud.HttpPort.ToString(), ["socketport"] = cloud.TcpPort.ToString(),
                    ["coursejson"] = new JObject { ["sid"] = sid, ["lessonid"] = "", ["lessonstatus"] = 0, ["pointid"] = "point-9", ["pointname"] = "新课" },
                    ["userlgnjson"] = new JObject
                    {
                        ["puserid"] = "teacher-9", ["prealname"] = "王老师", ["plgnname"] = "wang",
                        ["parraywait"] = new JArray(new JObject { ["pclassid"] = classId, ["pcourseid"] = "course-9", ["pstarttime"] = 1, ["pendtime"] = 2 }),
                    },
                    ["pstudents"] = new JArray(new JObject { ["psid"] = "stu-1", ["pname"] = "张三" }),
                    ["pgroups"] = new JArray(new JObject { ["presurl"] = cloud.BaseUrl + "files/group.xml", ["puploadtime"] = 1 }),
                }.ToString());
                // What the opener (WelneZo.TbpOpenSelector) takes from the platform's lesson before the flow starts.
                Tb5DataHelper.Rsid = sid;
                Tb5DataHelper.TeacherSid = lesson.userlgnjson.puserid;
                Tb5DataHelper.ClassId = classId;
                var classData = new ClassDataDownController(new ClassStudents { parray = lesson.pstudents }, lesson.pgroups);
                classData.Start();

                using (new RunningClassService())
                using (var peer = new ClassServerPeer(0))
                {
                    string failure = null;
                    var flow = new BeginClassFlowController(new TbpOpenSelectParameters { TBPStemFrom = TBPStemFromTypes.FPLessons, PLInfo = lesson }, null, classData);
                    flow.FailServer += message => failure = message;

                    flow.Start();

                    Assert.True(peer.StartClassAnswered.Wait(60000), failure);
                    JToken start = peer.Request(400002)["rparams"];
                    string lessonId = (string)start["lessionid"];
                    lock (cloud.Data)
                    {
                        Assert.Equal("lessons/" + lessonId + ".tbp", (string)cloud.Data["lessons"][lessonId]["tbp"]);
                        Assert.Equal(80015, (int)cloud.Data["uploads"].Single()["command"]);
                    }
                    Assert.Equal(1, (int)start["online"]);
                    Assert.Equal(sid, (string)start["teachersid"]);
                    XElement lessonBase = XDocument.Load(Path.Combine(Tb5DataHelper.TbpWorkFolder, "config.yjs")).Root.Element("base");
                    Assert.Equal("新课", (string)lessonBase.Attribute("pointname"));
                    Assert.Equal(classId, (string)lessonBase.Attribute("classid"));
                    Assert.Equal("<groups><group name=\"g\" /></groups>", File.ReadAllText(Path.Combine(Tb5DataHelper.TbpWorkFolderClass, "group.grp")));
                }
            }
            finally
            {
                cloud.Dispose();
                Directory.Delete(dataDir, true);
                string photoCache = Path.Combine(Tb5DataHelper.AppCommProgramDataWork, "StuImages", Tb5DataHelper.ClassId);
                if (Directory.Exists(photoCache))
                    Directory.Delete(photoCache, true);
            }
        }
    }
}
