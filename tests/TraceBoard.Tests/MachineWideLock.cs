using System;
using System.IO;
using System.Threading;

namespace TraceBoard.Tests
{
    /// <summary>
    /// Serialises tests that use a machine-wide resource (the licence file under CommonApplicationData,
    /// a named pipe, a process name) across the test runs of several developers on this machine.
    /// </summary>
    internal sealed class MachineWideLock : IDisposable
    {
        private readonly string path;

        public MachineWideLock(string name)
        {
            path = Path.Combine(Path.GetTempPath(), "TraceBoard.Tests." + name + ".lock");
            while (true)
            {
                try
                {
                    File.Open(path, FileMode.CreateNew).Dispose();
                    return;
                }
                catch (IOException)
                {
                    // A lock left by a test run that died is taken over after two minutes.
                    if (File.Exists(path) && DateTime.UtcNow - File.GetCreationTimeUtc(path) > TimeSpan.FromMinutes(2))
                    {
                        File.Delete(path);
                    }
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            File.Delete(path);
        }
    }
}
