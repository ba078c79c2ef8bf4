/*
 * Stand-in for WebDev.WebServer40.exe, the ASP.NET development web server that the class server
 * (TraceClassService StartForm) starts for the exam statistics site as
 *     WebDev.WebServer40.exe /port:10020 /path:<ClassDir>\ExamStatisSite /vpath:/
 * It hosts the site folder through System.Web.Hosting.ApplicationHost and answers HTTP on
 * 127.0.0.1:<port> with an HttpListener; each request runs through ASP.NET's own pipeline.
 */
using System;
using System.IO;
using System.Threading;
using System.Web.Hosting;

namespace WebDev.WebServer40
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 80;
            string path = null;
            string virtualPath = "/";
            foreach (string arg in args)
            {
                if (arg.StartsWith("/port:", StringComparison.OrdinalIgnoreCase))
                    port = int.Parse(arg.Substring(6));
                else if (arg.StartsWith("/path:", StringComparison.OrdinalIgnoreCase))
                    path = arg.Substring(6).Trim('"');
                else if (arg.StartsWith("/vpath:", StringComparison.OrdinalIgnoreCase))
                    virtualPath = arg.Substring(7).Trim('"');
            }
            if (path == null || !Directory.Exists(path))
            {
                Console.Error.WriteLine("usage: WebDev.WebServer40 /port:<port> /path:<site folder> [/vpath:/]");
                return 1;
            }
            path = Path.GetFullPath(path);

            // ApplicationHost loads the host type inside the site's own application domain, which
            // looks for assemblies in the site's bin folder only.
            string binCopy = Path.Combine(path, "bin", Path.GetFileName(typeof(Program).Assembly.Location));
            Directory.CreateDirectory(Path.GetDirectoryName(binCopy));
            File.Copy(typeof(Program).Assembly.Location, binCopy, true);

            SiteHost host = null;
            while (true)
            {
                try
                {
                    if (host == null)
                    {
                        host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), virtualPath, path);
                        host.Start(port, virtualPath, path);
                        try
                        {
                            Console.WriteLine("http://127.0.0.1:{0}{1} serves {2}", port, virtualPath, path);
                        }
                        catch (IOException)
                        {
                            // Output closed (the class server's pipes, unread): serve on, as the real host has no console.
                        }
                    }
                    host.Ping();
                }
                catch (AppDomainUnloadedException)
                {
                    // ASP.NET unloads the site's domain when its files change: host it again.
                    host = null;
                    continue;
                }
                Thread.Sleep(1000);
            }
        }
    }
}
