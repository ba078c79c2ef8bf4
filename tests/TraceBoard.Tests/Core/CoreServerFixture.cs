using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TraceBoard.Core;
using TraceBoard.Core.Exceptions;
using TraceBoard.Core.JController;
using TRACEBoard.Logger;
using Xunit;

namespace TraceBoard.Tests.Core
{
    /// <summary>
    /// The class server as the tests' App.config (&lt;traceboard port="0"&gt;) makes it: a free port,
    /// TraceBoard.Controllers's WatcherController and the TestController below.
    /// </summary>
    public class CoreServerFixture : IDisposable
    {
        /// <summary>
        /// The class model's database (traceboard_tests_classmodel), which this collection's tests
        /// share with the test runs of every other checkout on this machine: one run at a time.
        /// </summary>
        private readonly MachineWideLock database = new MachineWideLock("ClassModelDatabase");

        public CoreServerFixture()
        {
            this.Application = new JApplication(Logger.Instance, Path.GetTempPath(), "127.0.0.1");
            this.Application.Start();
        }

        public JApplication Application { get; private set; }

        public int Port
        {
            get { return this.Application.JServer.Port; }
        }

        public void Dispose()
        {
            this.Application.Close();
            this.database.Dispose();
        }
    }

    /// <summary>
    /// One class server for every test class that talks to it (one JApplication.Current at a time).
    /// </summary>
    [CollectionDefinition(Name)]
    public class ClassServerCollection : ICollectionFixture<CoreServerFixture>
    {
        public const string Name = "Class server";
    }

    public class Item
    {
        public string rid { get; set; }
        public int rscore { get; set; }
    }

    public class TestController : ControllerBase
    {
        public ActionResult Echo(string rname, int[] rvalues, Item[] ritems, int online = 0, int mode = 7)
        {
            return new ObjectJsonResult(new { rname, rvalues, ritems, online, mode });
        }

        public ActionResult Fail(int rcode, string rmessage)
        {
            throw new BusinessException(rcode, rmessage);
        }

        public ActionResult WhoAmI()
        {
            return new ObjectJsonResult(Request.ConnectionId);
        }

        public ActionResult Push(long rto, int rpid, string rtext)
        {
            Response.PushDataTo(rto, rpid, new { rtext });
            return new BooleanJsonResult(true);
        }

        public ActionResult Broadcast(string rtext)
        {
            JApplication.Current.JServer.SendToAll(910003, rtext);
            return new BooleanJsonResult(true);
        }

        public ActionResult Resume(long roldid)
        {
            Response.UpdateConnection(roldid, Request.ConnectionId);
            Response.SendBuffer(Request.ConnectionId, (long)Request.Header["rmsgid"]);
            return new BooleanJsonResult(true);
        }
    }

    /// <summary>
    /// A pad-like client: frames are 55 AA 55 AA, a little-endian length and UTF-8 JSON.
    /// </summary>
    public class FrameClient : IDisposable
    {
        private TcpClient _client;
        private NetworkStream _stream;

        public FrameClient(int port)
        {
            this._client = new TcpClient("127.0.0.1", port);
            // Longer than the ten seconds a file page waits for its viewer's window handle, which
            // Mono's Process never reports.
            this._client.ReceiveTimeout = 20000;
            this._stream = this._client.GetStream();
        }

        public void Send(int rpid, object rparams, long rmsgid = 0)
        {
            string json = JsonConvert.SerializeObject(new { rpver = "1.0", rsid = "test", rpid, rkey = "test", rmsgid, rparams });
            byte[] body = Encoding.UTF8.GetBytes(json);
            this._stream.Write(new byte[] { 0x55, 0xAA, 0x55, 0xAA }, 0, 4);
            this._stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
            this._stream.Write(body, 0, body.Length);
        }

        public void Send(object message)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
            this._stream.Write(new byte[] { 0x55, 0xAA, 0x55, 0xAA }, 0, 4);
            this._stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
            this._stream.Write(body, 0, body.Length);
        }

        public JObject Read()
        {
            byte[] header = ReadBytes(8);
            Assert.Equal(new byte[] { 0x55, 0xAA, 0x55, 0xAA }, new[] { header[0], header[1], header[2], header[3] });
            return JObject.Parse(Encoding.UTF8.GetString(ReadBytes(BitConverter.ToInt32(header, 4))));
        }

        public JObject Call(int rpid, object rparams, long rmsgid = 0)
        {
            Send(rpid, rparams, rmsgid);
            return Read();
        }

        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = this._stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new IOException("connection closed");
                }
                read += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            this._client.Close();
        }
    }
}
