using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelneZo;
using WelneZo.BeginClassLib;
using Xunit;

namespace TraceBoard.Tests.BeginClass
{
    /// <summary>
    /// The hand-over to the class server over its own TCP protocol (a peer speaking its frame).
    /// </summary>
    [Collection("BeginClass")]
    public class BeginClassConnectionClientTests
    {
        /// <summary>
        /// A class running on the server makes the teacher choose: Yes starts it anew (mode 2),
        /// No resumes it (mode 1).
        /// </summary>
        [Theory]
        [InlineData(DialogResult.Yes, 2)]
        [InlineData(DialogResult.No, 1)]
        public void RunningClass_TheTeacherChoosesRestartOrResume(DialogResult answer, int mode)
        {
            Tb5DataHelper.LessionId = "lesson-2";
            using (var peer = new ClassServerPeer(4))
            {
                var asked = new List<ClassState>();
                var client = new BeginClassConnectionClient { TBPStemClassType = TBPStemClassTypes.NewWork };
                client.WhenNeedUserCheckReClassModel += (sender, e) =>
                {
                    asked.Add(e.ClassState);
                    return answer;
                };

                client.GetClassState(IntPtr.Zero);

                Assert.Equal(ClassState.InProcessing, Assert.Single(asked));
                Assert.Equal("lesson-2", (string)peer.Request(400003)["rparams"]["lessonid"]);
                Assert.Equal("local-sid", (string)peer.Request(400002)["rsid"]);
                Assert.Equal(mode, (int)peer.Request(400002)["rparams"]["mode"]);
                Assert.Equal(1, (int)peer.Request(400002)["rparams"]["online"]);
            }
        }

        /// <summary>
        /// The server's refusal to begin the class reaches FailServer with its message, and the
        /// progress stops short of 100.
        /// </summary>
        [Fact]
        public void RefusedBeginClass_IsReportedWithTheServersMessage()
        {
            using (var peer = new ClassServerPeer(0, "上一节课还没有结束"))
            {
                var failures = new List<string>();
                var progress = new List<int>();
                var client = new BeginClassConnectionClient();
                client.FailServer += failures.Add;
                client.ProgressChanged += progress.Add;

                client.GetClassState(IntPtr.Zero);

                Assert.Equal(new[] { "上一节课还没有结束" }, failures);
                Assert.Equal(0, (int)peer.Request(400002)["rparams"]["mode"]);
                Assert.DoesNotContain(100, progress);
            }
        }
    }
}
