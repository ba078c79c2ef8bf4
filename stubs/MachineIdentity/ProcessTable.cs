/*
 * Stand-in for the Windows process table as Process.GetProcessesByName reads it there, where every
 * program's process bears the program's name. Mono names a managed program's process after the
 * runtime (mono-sgen), so "mono X.exe" is not found under X; this also finds the processes whose
 * /proc/<pid>/cmdline runs X.exe.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Diagnostics
{
    public static class ProcessTable
    {
        public static Process[] GetProcessesByName(string processName)
        {
            List<Process> processes = Process.GetProcessesByName(processName).ToList();
            foreach (int id in GetProgramProcessIds(processName + ".exe"))
            {
                if (processes.Any(process => process.Id == id))
                {
                    continue;
                }
                try
                {
                    processes.Add(Process.GetProcessById(id));
                }
                catch (ArgumentException)
                {
                    // It has ended meanwhile.
                }
            }
            return processes.ToArray();
        }

        private static IEnumerable<int> GetProgramProcessIds(string fileName)
        {
            if (!Directory.Exists("/proc"))
            {
                yield break;
            }
            foreach (string directory in Directory.GetDirectories("/proc"))
            {
                int id;
                if (!int.TryParse(Path.GetFileName(directory), out id))
                {
                    continue;
                }
                string program = null;
                try
                {
                    // "mono [options] X.exe ...": the program is the first argument that is no option.
                    program = File.ReadAllText(Path.Combine(directory, "cmdline")).Split('\0').Skip(1).FirstOrDefault(a => !a.StartsWith("-"));
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                if (program != null && string.Equals(Path.GetFileName(program), fileName, StringComparison.OrdinalIgnoreCase))
                {
                    yield return id;
                }
            }
        }
    }
}
