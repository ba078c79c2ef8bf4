using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Net.Sockets;
using Xunit;

namespace TraceBoard.Tests.Server
{
    [Collection("TraceClass data")]
    public class ProgramTests
    {
        [Fact]
        public void ASecondStartFindsTheFirstInstance()
        {
            using (new MachineWideLock("TraceClass"))
            using (Process first = StartClassServer())
            {
                try
                {
                    // Without a licence the first stays at its message; it listens on the pipe once
                    // it has passed its own single-instance check.
                    using (var pipe = new NamedPipeClientStream(".", "TraceclassScancodeGotoClass", PipeDirection.Out))
                    {
                        pipe.Connect(30000);
                    }
                    using (Process second = StartClassServer())
                    {
                        Assert.True(second.WaitForExit(30000));
                        Assert.Equal(0, second.ExitCode);
                    }
                    Assert.False(first.HasExited);
                }
                finally
                {
                    first.Kill();
                    first.WaitForExit();
                }
            }
        }

        [Fact]
        public void ShortCutRunsMessageOpensTheScanCodePage()
        {
            using (new MachineWideLock("TraceClass"))
            {
                Assert.True(ServerDomain.Run(server => server.SendScancodeMessage()));
            }
        }

        private static Process StartClassServer()
        {
            return Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TraceClassService.exe") + "\"")
            {
                UseShellExecute = false,
            });
        }
    }

    public class StartFormTests
    {
        [Fact]
        public void ExitClosesTheServerAndItsHelpers()
        {
            // Exit kills every TraceCloudProxy and WebDev.WebServer40 of the machine; the exam site
            // tests hold this lock while theirs runs.
            using (new MachineWideLock("WebDev.WebServer40"))
            {
                string folder = Path.Combine(Path.GetTempPath(), "helpers-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                Process cloudProxy = StartHelper(folder, "TraceCloudProxy");
                Process webServer = StartHelper(folder, "WebDev.WebServer40");
                try
                {
                    var result = ServerDomain.Run(server => Tuple.Create(server.StartAndExit(), server.ExamPageExists()));

                    Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", result.Item1).Dispose());
                    Assert.False(result.Item2);
                    Assert.True(cloudProxy.WaitForExit(10000));
                    Assert.True(webServer.WaitForExit(10000));
                }
                finally
                {
                    foreach (Process helper in new[] { cloudProxy, webServer })
                    {
                        if (!helper.HasExited)
                        {
                            helper.Kill();
                        }
                        helper.WaitForExit();
                    }
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// A process of the helper's name (a copy of sleep).
        /// </summary>
        private static Process StartHelper(string folder, string name)
        {
            string program = Path.Combine(folder, name);
            File.Copy("/bin/sleep", program);
            return Process.Start(program, "300");
        }
    }
}
