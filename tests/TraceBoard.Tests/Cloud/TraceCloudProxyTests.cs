using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TraceBoard.Models.CloudProxy;
using TraceBoard.Tests.Preview;
using TRACEboard_CloudProxy;
using Xunit;
using LessionStatusType = TraceBoard.Models.Enums.LessionStatusType;

namespace TraceBoard.Tests.Cloud
{
    /// <summary>
    /// Lessons queued on disk by the class server's cloud activity at the end of class, uploaded
    /// by TraceCloudProxy's window to the stand-in.
    /// </summary>
    [Collection("Cloud")]
    public class TraceCloudProxyTests
    {
        /// <summary>
        /// The program's window, started once (a closed window would stay subscribed to the
        /// cloud activity's progress).
        /// </summary>
        private static FrmMain window;

        private readonly CloudFixture cloud;

        public TraceCloudProxyTests(CloudFixture cloud)
        {
            this.cloud = cloud;
            if (window == null)
            {
                string root = Path.Combine(cloud.DataDir, "root");
                Directory.CreateDirectory(root);
                File.WriteAllText(Path.Combine(root, "updatecloudsetting.txt"), "");
                // Older than the second of the test's first change: Mono's watcher compares the
                // times of the file.
                File.SetLastWriteTime(Path.Combine(root, "updatecloudsetting.txt"), DateTime.Now.AddHours(-1));
                AppSettings.Set("rootDir", root);
                AppSettings.Set("enableUploadCompleted", "true");
                Config.Instance.ReloadConfig();
                window = StartWindow();
                // Its first status check (the cloud's address) over before a test changes the
                // address: finishing after the change's check, it turned the red back to green.
                Assert.True(SpinWait.SpinUntil(() => StatusColor() != Color.Blue, 30000));
            }
        }

        /// <summary>
        /// On the tests' one UI thread: forms painted from two threads over the one X connection
        /// can hang both.
        /// </summary>
        private static FrmMain StartWindow()
        {
            return PreviewHost.Shared.OnUi(() =>
            {
                var form = new FrmMain(new[] { "true" });
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// The class server's side: a lesson's results put in its pool, then the end of class,
        /// outside the work hours; then the work hours are opened to any time.
        /// </summary>
        private string QueueLesson(string lessionId, string praiseSid)
        {
            Config.Instance.WorkStartTime = "00:01";
            Config.Instance.WorkEndTime = "00:00";
            string[] earlier = Directory.GetDirectories(Config.Instance.CachRootDir, "D-*");
            string note = Path.Combine(cloud.DataDir, lessionId + "-note.png");
            File.WriteAllBytes(note, new byte[] { 1, 2, 3 });
            cloud.Activity.MessagePoolInit();
            cloud.Activity.UploadNote(cloud.Sid, lessionId, "stu-1", "note.png", 0, 0, note, 0, 0, 1);
            cloud.Activity.PraiseStudent(praiseSid, lessionId, "stu-1", "张三", 90, 1, 0, 0, 0);
            cloud.Activity.SetLessionStatus(cloud.Sid, lessionId, LessionStatusType.Completed, "语文", "第一课", 0, 0, 2, "c1");

            string lesson = Directory.GetDirectories(Config.Instance.CachRootDir, "D-*").Except(earlier).Single();
            Thread.Sleep(1500);
            Assert.Equal(lessionId + ";语文;第一课;", File.ReadAllText(Path.Combine(lesson, "W-lession.txt")));
            Assert.Equal("P-,P-,P-", Files(lesson, "files", "*"));
            Config.Instance.WorkStartTime = "00:00";
            return lesson;
        }

        /// <summary>
        /// Points the client at a cloud address and tells the program, as a settings change does.
        /// </summary>
        private static void ChangeCloudSetting(string cloudUrl)
        {
            AppSettings.Set("cloundUrl", cloudUrl);
            File.WriteAllText(Path.Combine(Config.Instance.CachRootDir, "updatecloudsetting.txt"), cloudUrl);
        }

        private static T OnWindow<T>(Func<T> read)
        {
            return (T)window.Invoke(read);
        }

        private static string RowStatus(string lessionId)
        {
            return OnWindow(() => ((ListView)window.Controls.Find("lsvLessionInfo", true).Single()).Items.Cast<ListViewItem>()
                .Where(item => (string)item.Tag == lessionId).Select(item => item.SubItems[2].Text).LastOrDefault());
        }

        private static Color StatusColor()
        {
            return OnWindow(() => ((StatusStrip)window.Controls.Find("statusStrip1", true).Single()).Items["tsLblStatus"].ForeColor);
        }

        private static string Files(string lesson, string folder, string pattern)
        {
            return string.Join(",", Directory.GetFiles(Path.Combine(lesson, folder), pattern).Select(f => Path.GetFileName(f).Substring(0, 2)));
        }

        [Fact]
        public void QueuedLesson_RefusedThenRepeatedUpload_GoesFromWaitingToComplete()
        {
            string lesson = QueueLesson("lesson-queue", "sid-not-yet-known");

            // The window takes the waiting lesson (W- becomes P-); the cloud refuses the praise
            // (its session is unknown there): it is kept as E- and the lesson stays in progress.
            Assert.True(SpinWait.SpinUntil(() => Files(lesson, "files", "E-*") == "E-", 30000));
            Assert.True(File.Exists(Path.Combine(lesson, "P-lession.txt")));
            Assert.Equal("处理中", RowStatus("lesson-queue"));

            // Once the cloud knows the session, the repeated upload goes through.
            lock (cloud.Server.Data)
                ((JArray)cloud.Server.Data["sessions"]).Add("sid-not-yet-known");
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(lesson, "C-lession.txt")), 60000));
            Assert.Equal("C-,C-,C-", Files(lesson, "complete", "*"));
            Assert.Equal("", Files(lesson, "files", "*"));
            Assert.True(SpinWait.SpinUntil(() => RowStatus("lesson-queue") == "上传完成", 5000));
            Assert.Equal(90, (int)cloud.Data("lessons.lesson-queue.praises[0].rcent"));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(cloud.DataDir, "uploads", "lesson-queue", "note.png")));
        }

        [Fact]
        public void UnreachableCloud_IsShownRed_AndTheLessonWaitsUntilItIsBack()
        {
            ChangeCloudSetting("http://127.0.0.1:" + TcpPort.Free());
            try
            {
                Assert.True(SpinWait.SpinUntil(() => StatusColor() == Color.Red, 30000));
                string lesson = QueueLesson("lesson-offline", cloud.Sid);

                // What reaches no cloud waits as blocked (B-); the lesson stays in progress.
                Assert.True(SpinWait.SpinUntil(() => Files(lesson, "files", "B-*").Length > 0, 30000));
                Assert.True(File.Exists(Path.Combine(lesson, "P-lession.txt")));
                Assert.Equal("处理中", RowStatus("lesson-offline"));

                ChangeCloudSetting("http://127.0.0.1:" + cloud.Server.HttpPort);
                Assert.True(SpinWait.SpinUntil(() => StatusColor() == Color.Green, 30000));
                Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(lesson, "C-lession.txt")), 60000));
                Assert.Equal("C-,C-,C-", Files(lesson, "complete", "*"));
            }
            finally
            {
                AppSettings.Set("cloundUrl", "http://127.0.0.1:" + cloud.Server.HttpPort);
                CloudProxyUtility.Instance = new CloudProxyUtility();
            }
        }
    }
}
