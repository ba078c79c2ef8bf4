using System;
using System.IO;

namespace FenmeNo.TraceClassWatcher
{
    public enum Status
    {
        OK,
        ConnectError,
        Error

    }
    public class Common
    {
        public const string service_process_name = "TraceClassService.exe";
        public static void RebootService()
        {
            KillProcess();
            //等3秒后重启
            System.Threading.Thread.Sleep(3000);
            string fileName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, service_process_name);
            System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo(fileName);
            try
            {
                System.Diagnostics.Process.Start(proc);
                Console.WriteLine("reboot succeed!");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        static void KillProcess()
        {
            System.Diagnostics.Process[] proc = System.Diagnostics.ProcessTable.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(service_process_name));
            if (proc != null && proc.Length > 0)
            {
                foreach (var item in proc)
                {
                    item.Kill();
                    item.WaitForExit();
                }
            }
        }
    }
}
