using System;
using System.Net.Sockets;
using FenmeNo.TraceClassWatcher.Protocal;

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

            Console.Read();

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
