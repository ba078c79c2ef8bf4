using System.IO;
using System.Threading;
using FenmeNo.TraceClassWatcher;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using TraceBoard.Core.JProtocal;
using TraceBoard.Core.Service;
using Xunit;

namespace TraceBoard.Tests.Core
{
    /// <summary>
    /// The class server (TraceBoard.Core) through real TCP connections on 127.0.0.1; routes in the tests' App.config.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class CoreServerTests
    {
        private CoreServerFixture _server;

        public CoreServerTests(CoreServerFixture server)
        {
            this._server = server;
        }

        [Fact]
        public void WatcherPing_ThroughTheWatchersClient_IsAnsweredAlive()
        {
            // The watcher's (TraceClassWatcher) own client and ping message: rpid 1, rkey "watcher" -> WatcherController.Ping.
            var client = new TraceclassClient("127.0.0.1", this._server.Port);
            ResponseArgs response = null;
            client.OnResponse += (sender, e) => response = e;

            client.SendRequest(new JRequestMessage() { rmsgid = 0, rkey = "watcher", rpid = 1, rpver = "1.0", rsid = "YOUR_SERVICE_ID", rparams = new { } });

            Assert.Equal(Status.OK, response.Status);
            JObject reply = JObject.Parse(response.Data);
            Assert.Equal(1, (int)reply["pret"]);
            Assert.Equal(1, (int)reply["ppid"]);
            Assert.Equal("watcher", (string)reply["pkey"]);
            Assert.True((bool)reply["presp"]["pdata"]);
        }

        [Fact]
        public void Parameters_AreBoundByName_WithArraysAndOptionalDefaults()
        {
            using (var client = new FrameClient(this._server.Port))
            {
                JObject reply = client.Call(900001, new { mode = 2, ritems = new[] { new { rid = "s1", rscore = 5 } }, rvalues = new[] { 3, 4 }, rname = "a" }, 77);

                Assert.Equal(1, (int)reply["pret"]);
                Assert.Equal(900001, (int)reply["ppid"]);
                Assert.Equal(77, (long)reply["pmsgid"]);
                JToken data = reply["presp"]["pdata"];
                Assert.Equal("a", (string)data["rname"]);
                Assert.Equal(new[] { 3, 4 }, data["rvalues"].ToObject<int[]>());
                Assert.Equal("s1", (string)data["ritems"][0]["rid"]);
                Assert.Equal(5, (int)data["ritems"][0]["rscore"]);
                Assert.Equal(0, (int)data["online"]);
                Assert.Equal(2, (int)data["mode"]);
            }
        }

        [Fact]
        public void UnknownRpid_GetsAFailureReply_AndTheConnectionStaysUsable()
        {
            using (var client = new FrameClient(this._server.Port))
            {
                JObject failure = client.Call(123456, new { }, 5);
                JObject next = client.Call(900001, new { rname = "b" }, 6);

                Assert.Equal(0, (int)failure["pret"]);
                Assert.Equal(600, (int)failure["perrorcode"]);
                Assert.Equal(5, (long)failure["pmsgid"]);
                Assert.Equal(1, (int)next["pret"]);
                Assert.Equal("b", (string)next["presp"]["pdata"]["rname"]);
            }
        }

        [Fact]
        public void BusinessException_BecomesABusinessErrorReply()
        {
            using (var client = new FrameClient(this._server.Port))
            {
                JObject reply = client.Call(900002, new { rcode = 6000, rmessage = "rstudentid is empty" });

                Assert.Equal(0, (int)reply["pret"]);
                Assert.Equal(300, (int)reply["perrorcode"]);
                Assert.Equal(6000, (int)reply["presp"]["pbserrcode"]);
                Assert.Equal("rstudentid is empty", (string)reply["presp"]["pbserrmsg"]);
            }
        }

        [Fact]
        public void PushDataToAndSendToAll_ReachTheOtherConnection()
        {
            using (var sender = new FrameClient(this._server.Port))
            using (var receiver = new FrameClient(this._server.Port))
            {
                long receiverId = (long)receiver.Call(900003, new { })["presp"]["pdata"];

                sender.Call(900004, new { rto = receiverId, rpid = 910001, rtext = "hello" });
                JObject push = receiver.Read();
                sender.Call(900005, new { rtext = "all" });
                JObject broadcast = receiver.Read();

                Assert.Equal(910001, (int)push["ppid"]);
                Assert.Equal(1, (int)push["pret"]);
                Assert.Equal("hello", (string)push["presp"]["pdata"]["rtext"]);
                Assert.Equal(910003, (int)broadcast["ppid"]);
                Assert.Equal("all", (string)broadcast["presp"]["pdata"]);
            }
        }

        [Fact]
        public void Reconnect_SendBuffer_ReplaysTheLastBufferedPushOfALastRule()
        {
            using (var sender = new FrameClient(this._server.Port))
            {
                long oldId;
                using (var first = new FrameClient(this._server.Port))
                {
                    oldId = (long)first.Call(900003, new { })["presp"]["pdata"];
                }
                // Pushed while the client is away; rule 910002 (Last) keeps only the newest one.
                sender.Call(900004, new { rto = oldId, rpid = 910002, rtext = "locked" });
                sender.Call(900004, new { rto = oldId, rpid = 910002, rtext = "unlocked" });

                using (var again = new FrameClient(this._server.Port))
                {
                    again.Send(900006, new { roldid = oldId });
                    JObject replayed = again.Read();
                    JObject reply = again.Read();

                    Assert.Equal(910002, (int)replayed["ppid"]);
                    Assert.Equal("unlocked", (string)replayed["presp"]["pdata"]["rtext"]);
                    Assert.Equal(900006, (int)reply["ppid"]);
                }
            }
        }

        [Fact]
        public void Stop_AfterPadsConnected_EndsCleanly()
        {
            // The accept Stop ends must not be re-armed on the stopped listener: that throws on a
            // pool thread and ends the class server's process. The test host swallows such
            // exceptions, so the accept error logged just before is what shows it.
            var log = (Hierarchy)LogManager.GetRepository();
            var errors = new MemoryAppender();
            bool configured = log.Configured;
            log.Root.AddAppender(errors);
            log.Configured = true;
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    var server = new TcpServer(this._server.Application, 0, this._server.Application.AppConfig.MessageBufferRules);
                    server.Start();
                    using (var pad = new FrameClient(server.Port))
                    {
                        pad.Call(900003, new { });
                        server.Stop();
                        Assert.Throws<IOException>(() => pad.Read());
                    }
                }
                Assert.DoesNotContain(errors.GetEvents(), e => e.RenderedMessage.StartsWith("TcpServer accept"));
            }
            finally
            {
                log.Root.RemoveAppender(errors);
                log.Configured = configured;
            }
        }
    }
}
