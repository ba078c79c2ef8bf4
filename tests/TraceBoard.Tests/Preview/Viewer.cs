using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The viewer stand-in (WelneZo.exe) registered for a file type as WelneZo's setup registers
    /// it, and the programs it runs.
    /// </summary>
    internal static class Viewer
    {
        /// <summary>
        /// Registers the viewer stand-in for the file type while the test runs (one test run of
        /// the machine at a time).
        /// </summary>
        public static IDisposable Register(string extension)
        {
            var machineWideLock = new MachineWideLock("FileAssociation" + extension);
            string fileClass = "WelneZo" + extension;
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(extension))
                key.SetValue(string.Empty, fileClass);
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(fileClass + @"\shell\open\command"))
                key.SetValue(string.Empty, "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WelneZo.exe") + "\" \"%1\"");
            return new Registration(machineWideLock, extension, fileClass);
        }

        /// <summary>
        /// The programs running with the file among their arguments.
        /// </summary>
        public static int[] ProgramsWith(string file)
        {
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit))
                .Where(pid =>
                {
                    try { return File.ReadAllText("/proc/" + pid + "/cmdline").Split('\0').Contains(file); }
                    catch (IOException) { return false; }
                })
                .Select(int.Parse).ToArray();
        }

        private sealed class Registration : IDisposable
        {
            private readonly IDisposable machineWideLock;
            private readonly string extension;
            private readonly string fileClass;

            public Registration(IDisposable machineWideLock, string extension, string fileClass)
            {
                this.machineWideLock = machineWideLock;
                this.extension = extension;
                this.fileClass = fileClass;
            }

            public void Dispose()
            {
                Registry.ClassesRoot.DeleteSubKeyTree(extension, false);
                Registry.ClassesRoot.DeleteSubKeyTree(fileClass, false);
                machineWideLock.Dispose();
            }
        }
    }
}
