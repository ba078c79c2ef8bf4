// Stand-in for the usage-statistics web endpoint (the `webinterface` setting of
// TRACEBoard.ClassCollect.exe): stores the query string of every GET it gets, one a line, and
// answers "ok".
// Start: mono UsageStatistics.exe [prefix, default http://127.0.0.1:10031/] [file, default usage.txt]
using System;
using System.IO;
using System.Net;
using System.Text;

namespace UsageStatistics
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:10031/";
            string file = Path.GetFullPath(args.Length > 1 ? args[1] : "usage.txt");
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("usage statistics on {0}, stored in {1}", prefix, file);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string query = context.Request.Url.Query.TrimStart('?');
                File.AppendAllText(file, Uri.UnescapeDataString(query) + Environment.NewLine);
                Console.WriteLine(query);
                byte[] answer = Encoding.UTF8.GetBytes("ok");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
