// Stand-in for the licence server (`JavaInterfaceServer` + "terminalmanager/openlicense", posted to by
// the class server's RegisterForm): it prints each registration it gets and always refuses it, so no
// licence is ever issued.
// Start: mono LicenseServer.exe [prefix, default http://127.0.0.1:10032/]
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LicenseServer
{
    internal static class Program
    {
        private const string Refusal = "{\"code\":\"1\",\"errorCode\":\"-10000\",\"data\":null,\"errorMessage\":\"the licence-server stand-in refuses every registration\"}";

        private static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:10032/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("licence server stand-in on {0}: every registration is refused", prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, reader.ReadToEnd());
                }
                byte[] answer = Encoding.UTF8.GetBytes(Refusal);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
