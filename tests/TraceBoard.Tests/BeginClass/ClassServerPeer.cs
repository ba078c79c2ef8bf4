using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace TraceBoard.Tests.BeginClass
{
    /// <summary>
    /// A TCP peer on a free port of 127.0.0.1 speaking the class server's frame (55 AA 55 AA, Int32
    /// little-endian length, UTF-8 JSON): 400001 gets a sid, 400003 the lesson state it was given,
    /// 400002 true (after a pushed message of another protocol) or the refusal it was given. The
    /// client's ClassServerPort points at it; the requests are kept.
    /// </summary>
    internal sealed class ClassServerPeer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly int lessonState;
        private readonly string startRefusal;

        public ClassServerPeer(int lessonState, string startRefusal = null)
        {
            this.lessonState = lessonState;
            this.startRefusal = startRefusal;
            listener.Start();
            AppSettings.Set("ClassServerPort", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public List<JObject> Requests { get; } = new List<JObject>();

        public ManualResetEventSlim StartClassAnswered { get; } = new ManualResetEventSlim();

        public JObject Request(int rpid)
        {
            lock (Requests)
                return Requests.Find(r => (int)r["rpid"] == rpid);
        }

        private void Serve()
        {
            try
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    while (true)
                    {
                        Read(stream, 4);
                        JObject request = JObject.Parse(Encoding.UTF8.GetString(Read(stream, BitConverter.ToInt32(Read(stream, 4), 0))));
                        lock (Requests)
                            Requests.Add(request);
                        int rpid = (int)request["rpid"];
                        switch (rpid)
                        {
                            case 400001:
                                Reply(stream, rpid, new JObject { ["psid"] = "local-sid", ["pconfig"] = 0, ["pservice"] = 0 });
                                break;
                            case 400003:
                                Reply(stream, rpid, new JObject { ["plessonstatue"] = lessonState });
                                break;
                            default:
                                Reply(stream, 110386, new JObject { ["mode"] = 0 });
                                if (startRefusal == null)
                                    Reply(stream, rpid, true);
                                else
                                    Send(stream, new JObject { ["pver"] = "1.0", ["pret"] = 0, ["ppid"] = rpid, ["perrormessage"] = startRefusal });
                                StartClassAnswered.Set();
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static void Reply(Stream stream, int ppid, JToken pdata)
        {
            Send(stream, new JObject
            {
                ["pver"] = "1.0", ["pret"] = 1, ["ppid"] = ppid,
                ["presp"] = new JObject { ["pbserrcode"] = 0, ["pbserrmsg"] = "", ["pdata"] = pdata },
            });
        }

        private static void Send(Stream stream, JObject message)
        {
            byte[] body = Encoding.UTF8.GetBytes(message.ToString());
            stream.Write(new byte[] { 0x55, 0xAA, 0x55, 0xAA }, 0, 4);
            stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
            stream.Write(body, 0, body.Length);
        }

        private static byte[] Read(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (int done = 0, read; done < count; done += read)
                if ((read = stream.Read(bytes, done, count - done)) <= 0)
                    throw new IOException("closed");
            return bytes;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
