using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TraceBoard.Core.Service
{
    /// <summary>
    /// Starts TraceBoard.Transport.exe from beside the server, hidden: the pads' upload
    /// service on port 10004. Stop ends it.
    /// </summary>
    public class HttpFileTransportService : ServiceBase
    {
        const string process_name = "TraceBoard.Transport.exe";

        private Process _process;

        public HttpFileTransportService()
            : base(ServiceTypes.HttpFileTransportProcess)
        {
        }

        public override void Start()
        {
            KillProcess();

            var path = Path.Combine(Application.StartupPath, process_name);
            var start = new ProcessStartInfo(path);
            start.CreateNoWindow = true;
            start.UseShellExecute = false;
            try
            {
                _process = Process.Start(start);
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

        /// <summary>
        /// Ends the copies found by name (one left by an earlier run among them) and the one this
        /// service started: under Mono a managed program's process is named mono-sgen.
        /// </summary>
        private void KillProcess()
        {
            foreach (var p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(process_name)))
            {
                p.Kill();
                p.WaitForExit();
            }
            if (_process != null && !_process.HasExited)
            {
                _process.Kill();
                _process.WaitForExit();
            }
            _process = null;
        }
    }
}
