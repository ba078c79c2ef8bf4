using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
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

        [Fact]
        public void WithoutTheAuthenticationModuleTheStartStillStopsAtTheLicence()
        {
            // A copy of the program whose config lists no authentication module; its libraries from beside the tests.
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string folder = Path.Combine(Path.GetTempPath(), "classserver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(bin, "TraceClassService.exe"), Path.Combine(folder, "TraceClassService.exe"));
            XDocument config = XDocument.Load(Path.Combine(bin, "TraceClassService.exe.config"));
            config.Descendants("add").Single(e => (string)e.Attribute("name") == "authentication").Remove();
            config.Save(Path.Combine(folder, "TraceClassService.exe.config"));
            string log = Path.Combine(folder, "logs", "TraceClassService.log");
            using (new MachineWideLock("TraceClass"))
            using (Process server = StartClassServer(Path.Combine(folder, "TraceClassService.exe")))
            {
                try
                {
                    Func<string> logged = () =>
                    {
                        if (!File.Exists(log))
                            return "";
                        using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                            return reader.ReadToEnd();
                    };
                    var watch = Stopwatch.StartNew();
                    while (!logged().Contains("license验证错误") && watch.Elapsed < TimeSpan.FromSeconds(60))
                        Thread.Sleep(200);
                    Assert.Contains("license验证错误", logged());
                }
                finally
                {
                    server.Kill();
                    server.WaitForExit();
                    Directory.Delete(folder, true);
                }
            }
        }

        private static Process StartClassServer(string program = null)
        {
            var start = new ProcessStartInfo("mono", "\"" + (program ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TraceClassService.exe")) + "\"")
            {
                UseShellExecute = false,
            };
            start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            return Process.Start(start);
        }
    }

    public class StartFormTests
    {
        [Fact]
        public void TheBrowserCheckStoresTheOSVersionWithoutInternetExplorer()
        {
            Assert.Equal(Environment.OSVersion.Version.Major, ServerDomain.Run(server => server.CheckBrowserVersion()));
        }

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
