using System;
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

                JObject report = JObject.Parse(written.ToString().Split('\n').Single(line => line.StartsWith("{")));
                // No SQL CE runtime under Mono, no class server running, the database answers.
                var expected = new[] { ErrorCode.NotFoundSQLite, ErrorCode.ServiceNotRun, ErrorCode.ServiceStartError }.ToList();
                if (LicenseValidater.ValidateNetwork() == NetworkResult.NoNetwork)
                {
                    expected.Insert(0, ErrorCode.NoNetwork);
                }
                Assert.Equal(1, (int)report["Status"]);
                Assert.Equal(expected.Cast<int>(), report["ErrorCode"].Select(code => (int)code));
            }
        }
    }
}
