using System;
using System.Diagnostics;
using System.IO;

namespace TraceBoard.Tests.BeginClass
{
    /// <summary>
    /// A process named TraceClassService (a copy of sleep) while the test runs: what the begin-class
    /// flow looks for as the running class service before it hands a package over. Other tests
    /// take that name for the class server, so it holds their machine-wide lock meanwhile.
    /// </summary>
    internal sealed class RunningClassService : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "service-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        private readonly MachineWideLock machineWideLock = new MachineWideLock("TraceClass");

        public RunningClassService()
        {
            Directory.CreateDirectory(folder);
            string program = Path.Combine(folder, "TraceClassService");
            Process.Start("cp", "/bin/sleep " + program).WaitForExit();
            process = Process.Start(program, "300");
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(folder, true);
            machineWideLock.Dispose();
        }
    }
}
