using System;
using System.Net.Sockets;
using TraceBoard.Core.JProtocal;

namespace FenmeNo.TraceClassWatcher
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("start traceclass service wather");
            var sw = new ServiceWatcher();
            sw.Start();

            Console.WriteLine("start traceclass process wather");
            var pw = new ProcessWatcher(Common.service_process_name);
            pw.Terminated += process_Terminated;

            // With standard input closed (started hidden) Read returns -1 at once: then run until
            // the process is ended (TraceWatchService.Stop kills it).
            if (Console.Read() == -1)
            {
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }

            sw.Close();
            pw.Dispose();
        }

        static void process_Terminated(object sender, EventArgs e)
        {
            Console.WriteLine("process aborted");
            Common.RebootService();
        }
    }
}
