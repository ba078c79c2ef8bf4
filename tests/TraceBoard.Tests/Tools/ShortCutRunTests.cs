using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    [Collection("TraceClass data")]
    public class ShortCutRunTests
    {
        [Fact]
        public void TellsTheRunningClassServerThroughItsPipe()
        {
            using (new MachineWideLock("TraceClass"))
            using (var server = new NamedPipeServerStream("TraceclassScancodeGotoClass", PipeDirection.In))
            {
                // A process named TraceClassService stands for the running class server.
                string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(directory);
                string classServer = Path.Combine(directory, "TraceClassService");
                File.Copy("/bin/sleep", classServer);
                using (Process running = Process.Start(classServer, "60"))
                {
                    try
                    {
                        Task<string> received = Task.Run(() =>
                        {
                            server.WaitForConnection();
                            return new StreamReader(server).ReadToEnd();
                        });

                        typeof(ELTAREL.IPC.ClientPipeConnection).Assembly.GetType("ShortCutRun.Program")
                            .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                            .Invoke(null, new object[] { new string[0] });

                        Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
                        Assert.Equal("lanuchscancode", received.Result);
                    }
                    finally
                    {
                        running.Kill();
                        running.WaitForExit();
                        Directory.Delete(directory, true);
                    }
                }
            }
        }
    }
}
