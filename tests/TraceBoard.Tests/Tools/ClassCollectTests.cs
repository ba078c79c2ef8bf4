using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using FenmeNo.ClassCollect;
using FenmeNo.ClassCollect.LicenseValidatePack;
using HardWareInfo = TraceBoard.Models.License.HardWareInfo;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    /// <summary>
    /// TRACEBoard.ClassCollect.exe as the class server starts it: one usage record to the
    /// `webinterface` endpoint, kept when the endpoint is down and sent on the next run.
    /// </summary>
    public class ClassCollectTests : IDisposable
    {
        private static readonly string CacheFile = Path.Combine(Application.StartupPath, "ClassDataCache.txt");

        public ClassCollectTests()
        {
            File.Delete(CacheFile);
        }

        public void Dispose()
        {
            File.Delete(CacheFile);
        }

        [Fact]
        public void SendsTheUsageRecordOfThisMachine()
        {
            using (var endpoint = new UsageEndpoint())
            {
                AppSettings.Set("webinterface", endpoint.Url);
                RunClassCollect("智动课堂", "2.0.1", "school.example", "channel-7");

                Dictionary<string, string> record = Parse(endpoint.Queries.Single());
                Assert.Equal("智动课堂", record["appname"]);
                Assert.Equal("2.0.1", record["appversion"]);
                Assert.Equal("school.example", record["domain"]);
                Assert.Equal("channel-7", record["channelname"]);
                Assert.Equal("", record["userid"]);
                Assert.Equal("00", record["siteid"]);
                Assert.Equal(HardWareInfo.Instance.CpuID + LicenseValidate.GetAvailableWireMac().Replace("-", ""), FenmeNo.ClassCollect.Encoder.DESDecrypt(record["clientid"]));
            }
        }

        [Fact]
        public void KeepsARecordTheEndpointMissedAndSendsItOnTheNextRun()
        {
            AppSettings.Set("webinterface", "http://127.0.0.1:" + TcpPort.Free() + "/usage");
            RunClassCollect("智动课堂", "2.0.1", "", "first");
            Assert.Contains("channelname=first", File.ReadAllText(CacheFile));

            using (var endpoint = new UsageEndpoint())
            {
                AppSettings.Set("webinterface", endpoint.Url);
                RunClassCollect("智动课堂", "2.0.1", "", "second");

                Assert.Equal(new[] { "first", "second" }, endpoint.Queries.Select(query => Parse(query)["channelname"]).ToArray());
            }
            Assert.False(File.Exists(CacheFile));
        }

        private static void RunClassCollect(params string[] args)
        {
            typeof(Config).Assembly.GetType("FenmeNo.ClassCollect.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { args });
        }

        private static Dictionary<string, string> Parse(string query)
        {
            return query.TrimStart('?').Split('&').Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0], pair => Uri.UnescapeDataString(pair[1]));
        }

        /// <summary>
        /// The usage-statistics endpoint: records each query and answers "ok".
        /// </summary>
        private sealed class UsageEndpoint : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public UsageEndpoint()
            {
                Url = "http://127.0.0.1:" + TcpPort.Free() + "/usage";
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        Queries.Add(context.Request.Url.Query);
                        byte[] answer = Encoding.UTF8.GetBytes("ok");
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                });
            }

            public string Url { get; private set; }

            public BlockingCollection<string> Queries { get; } = new BlockingCollection<string>();

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
