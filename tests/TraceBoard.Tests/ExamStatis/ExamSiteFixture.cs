using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using MySql.Data.MySqlClient;

namespace TraceBoard.Tests.ExamStatis
{
    /// <summary>
    /// A copy of the built exam statistics site (ExamStatisServer/bin/ExamStatisSite) on its own
    /// database, served by WebDev.WebServer40 on a free port of 127.0.0.1.
    /// </summary>
    public sealed class ExamSiteFixture : IDisposable
    {
        private readonly Process host;
        // The class server's exit (tests/Server) kills every WebDev.WebServer40 of the machine.
        private readonly MachineWideLock machineWideLock = new MachineWideLock("WebDev.WebServer40");
        private readonly string database = "examstatis_test_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public ExamSiteFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "TraceBoard.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            SiteDir = Path.Combine(Path.GetTempPath(), "examsite-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "ExamStatisServer", "bin", "ExamStatisSite"), SiteDir);
            Port = TcpPort.Free();
            string config = Path.Combine(SiteDir, "Web.config");
            File.WriteAllText(config, File.ReadAllText(config)
                .Replace("database=examstatis;", "database=" + database + ";")
                .Replace("key=\"port\" value=\"10020\"", "key=\"port\" value=\"" + Port + "\""));

            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" /port:{1} /path:\"{2}\" /vpath:/",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebDev.WebServer40.exe"), Port, SiteDir))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            host = Process.Start(start);
            string line = host.StandardOutput.ReadLine();
            if (line == null || !line.Contains("serves"))
                throw new InvalidOperationException("the site host did not start: " + line);
        }

        public string SiteDir { get; private set; }

        public int Port { get; private set; }

        public string Get(string pathAndQuery)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString("http://127.0.0.1:" + Port + pathAndQuery);
        }

        public string Post(string pathAndQuery, string body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.UploadString("http://127.0.0.1:" + Port + pathAndQuery, body);
        }

        public string PostForm(string pathAndQuery, string form)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString("http://127.0.0.1:" + Port + pathAndQuery, form);
            }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        public void Dispose()
        {
            host.Kill();
            host.WaitForExit();
            using (var connection = new MySqlConnection("server=127.0.0.1;port=3306;uid=traceboard;pwd=traceboard"))
            using (var command = new MySqlCommand("DROP DATABASE IF EXISTS " + database, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            Directory.Delete(SiteDir, true);
            machineWideLock.Dispose();
        }
    }
}
