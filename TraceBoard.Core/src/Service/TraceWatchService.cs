/*
 * Runs the Watcher service as an external process: Start kills existing copies, then launches
 * TraceClassWatcher.exe from the startup folder without a window and logs any launch failure; Stop
 * only kills.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TraceBoard.Core.Service
{
    public class TraceWatchService : ServiceBase
    {
        const string process_name = "TraceClassWatcher.exe";

        public TraceWatchService()
            : base(ServiceTypes.Watcher)
        {
        }

        public override void Start()
        {
            // Killing first means repeated Start calls replace running copies rather than add to
            // them.
            KillProcess();

            var path = Path.Combine(Application.StartupPath, process_name);
            var start = new ProcessStartInfo(path);
            start.CreateNoWindow = true;
            start.UseShellExecute = false;
            try
            {
                Process.Start(start);
            }
            catch (Exception exception)
            {
                JApplication.Current.Logger.Error(exception.ToString());
            }
        }
        public override void Stop()
        {
            KillProcess();
        }

        private void KillProcess()
        {
            // The lookup uses the bare name, so "TraceClassWatcher.exe" becomes
            // "TraceClassWatcher".
            var process = ProcessTable.GetProcessesByName(Path.GetFileNameWithoutExtension(process_name));
            if (process != null && process.Length > 0)
            {
                foreach (var p in process)
                {
                    p.Kill();
                    // Waiting for each exit means Start launches only after the old copies are
                    // gone.
                    p.WaitForExit();
                }
            }
        }
    }
}
