using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using TraceBoard.Models.License;
using TraceBoard.ServiceCheck;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    [Collection("TraceClass data")]
    public class ServiceCheckTests
    {
        [Fact]
        public void ReportsTheCodesOfWhatIsMissing()
        {
            string environmentFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass", "temp", "environment.txt");
            using (new MachineWideLock("TraceClass"))
            {
                // The class server writes "error" here when its start failed.
                Directory.CreateDirectory(Path.GetDirectoryName(environmentFile));
                File.WriteAllText(environmentFile, "error");
                TextWriter error = Console.Error;
                var written = new StringWriter();
                // A class server someone runs on this machine answers 40005 for the time it runs.
                bool serverRunsBefore = Process.GetProcessesByName("TraceClassService").Length > 0;
                try
                {
                    Console.SetError(written);
                    typeof(ErrorCode).Assembly.GetType("TraceBoard.ServiceCheck.Program")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                        .Invoke(null, new object[] { new string[0] });
                }
                finally
                {
                    Console.SetError(error);
                    File.Delete(environmentFile);
                }
                bool serverRunsAfter = Process.GetProcessesByName("TraceClassService").Length > 0;

                JObject report = JObject.Parse(written.ToString().Split('\n').Single(line => line.StartsWith("{")));
                var codes = report["ErrorCode"].Select(code => (ErrorCode)(int)code).ToList();
                Assert.Equal(1, (int)report["Status"]);
                // No SQL CE runtime under Mono; the database answers.
                Assert.Contains(ErrorCode.NotFoundSQLite, codes);
                Assert.Contains(ErrorCode.ServiceStartError, codes);
                Assert.DoesNotContain(ErrorCode.SSCERuntimeError, codes);
                Assert.Equal(LicenseValidater.ValidateNetwork() == NetworkResult.NoNetwork, codes.Contains(ErrorCode.NoNetwork));
                if (serverRunsBefore == serverRunsAfter)
                {
                    Assert.Equal(!serverRunsBefore, codes.Contains(ErrorCode.ServiceNotRun));
                }
            }
        }
    }
}
