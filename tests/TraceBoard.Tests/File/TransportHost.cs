using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

// Not TraceBoard.Tests.File: that namespace would hide System.IO.File from every test.
namespace TraceBoard.Tests.Transport
{
    /// <summary>
    /// TraceBoard.Transport.exe (TraceBoard.Transport) started as the class server starts it: hidden, standard input
    /// closed. It runs from a folder of its own whose TraceBoard.Transport.exe.config (the shipped
    /// one) names a free port; MONO_PATH finds its libraries beside the tests.
    /// </summary>
    public class TransportHost : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "transport-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

        public TransportHost()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(folder);
            System.IO.File.Copy(Path.Combine(bin, "TraceBoard.Transport.exe"), Path.Combine(folder, "TraceBoard.Transport.exe"));
            var config = XDocument.Load(Path.Combine(bin, "TraceBoard.Transport.exe.config"));
            int port = TcpPort.Free();
            foreach (var setting in config.Descendants("add"))
            {
                if ((string)setting.Attribute("key") == "port")
                    setting.SetAttributeValue("value", port);
            }
            config.Save(Path.Combine(folder, "TraceBoard.Transport.exe.config"));
            BaseUrl = string.Format("http://127.0.0.1:{0}/file/", port);

            var start = new ProcessStartInfo("mono", "TraceBoard.Transport.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_PATH"] = bin;
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => output.AppendLine(e.Data);
            process.ErrorDataReceived += (s, e) => output.AppendLine(e.Data);
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.StandardInput.Close();

            for (int i = 0; i < 100; i++)
            {
                if (process.HasExited)
                    throw new InvalidOperationException("TraceBoard.Transport.exe ended: " + output);
                try
                {
                    Get("upload/ping");
                    return;
                }
                catch (WebException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new TimeoutException("TraceBoard.Transport.exe does not answer: " + output);
        }

        public string BaseUrl { get; }

        public bool HasExited => process.HasExited;

        public JObject Get(string route)
        {
            using (var client = new WebClient())
            {
                return JObject.Parse(client.DownloadString(BaseUrl + route));
            }
        }

        public JObject Post(string route, string contentType, byte[] body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = contentType;
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadData(BaseUrl + route, body)));
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(folder, true);
        }
    }
}
