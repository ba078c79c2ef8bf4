using Newtonsoft.Json.Linq;
using TraceBoard.Models.ModuleExtentions;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Models
{
    /// <summary>
    /// TraceBoard.Models's request modules on the tests' class server, joined the way JApplication.Start joins
    /// the modules of its config (Init on the application). The modules are made here directly:
    /// the licence check on creating them is TraceBoard.Models.License's and is tested there.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class RequestModuleTests
    {
        private static readonly object Sync = new object();
        private static bool _joined;

        private CoreServerFixture _server;

        public RequestModuleTests(CoreServerFixture server)
        {
            this._server = server;
            lock (Sync)
            {
                if (!_joined)
                {
                    new AuthenticationModule().Init(server.Application);
                    new ClientSourceDetectModule().Init(server.Application);
                    _joined = true;
                }
            }
        }

        private JObject Call(FrameClient client, string rpver, string rsid, int rpid)
        {
            client.Send(new { rpver, rsid, rpid, rkey = "test", rmsgid = 1, rparams = new { } });
            return client.Read();
        }

        [Fact]
        public void Authentication_RefusesAMissingSessionOrVersion_ExceptForLogOnIds()
        {
            using (var client = new FrameClient(this._server.Port))
            {
                JObject noSid = Call(client, "1.0", "", 900003);
                JObject noVersion = Call(client, "", "s1", 900003);
                JObject logOn = Call(client, "1.0", "", 400001);
                JObject valid = Call(client, "1.0", "s1", 900003);

                Assert.Equal(0, (int)noSid["pret"]);
                Assert.Equal(6000, (int)noSid["presp"]["pbserrcode"]);
                Assert.Contains("rsid", (string)noSid["presp"]["pbserrmsg"]);
                Assert.Equal(6000, (int)noVersion["presp"]["pbserrcode"]);
                Assert.Contains("rpver", (string)noVersion["presp"]["pbserrmsg"]);
                // The log-on id passes the check: WelneZoGetSid answers it.
                Assert.Equal(1, (int)logOn["pret"]);
                Assert.Equal(1, (int)valid["pret"]);
            }
        }

        [Fact]
        public void ClientSource_IsSetByTheFirstKnownRequestId_AndSelectsWhomAPushReaches()
        {
            using (var pad = new FrameClient(this._server.Port))
            using (var board = new FrameClient(this._server.Port))
            {
                Call(pad, "1.0", "s1", 900003);
                Call(pad, "1.0", "s1", 300001);
                Call(pad, "1.0", "s1", 400001);
                Call(board, "1.0", "s1", 400002);

                // As the class model pushes to one kind of client only (JServer.SendTo with a filter).
                this._server.Application.JServer.SendTo((source, ip) => source == (int)ClientSource.PadClient, 910101, "pads");
                this._server.Application.JServer.SendTo((source, ip) => source == (int)ClientSource.WelneZo, 910102, "boards");
                JObject toPad = pad.Read();
                JObject toBoard = board.Read();

                Assert.Equal(910101, (int)toPad["ppid"]);
                Assert.Equal("pads", (string)toPad["presp"]["pdata"]);
                Assert.Equal(910102, (int)toBoard["ppid"]);
            }
        }
    }
}
