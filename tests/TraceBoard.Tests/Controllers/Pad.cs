using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Controllers
{
    /// <summary>
    /// A pad (or the teacher's whiteboard) on its own connection to the tests' class server: a
    /// request waits for its reply, the pushes that arrive meanwhile are kept until asked for.
    /// </summary>
    internal sealed class Pad : IDisposable
    {
        private readonly FrameClient client;
        private readonly string rsid;
        private readonly List<JObject> pushes = new List<JObject>();
        private long rmsgid;

        public Pad(int port, string rsid)
        {
            this.client = new FrameClient(port);
            this.rsid = rsid;
        }

        /// <summary>
        /// The user logged on through this pad.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// The pmsgid of the newest push received.
        /// </summary>
        public long LastMessageId { get; private set; }

        /// <summary>
        /// The reply to a request; rmsgid is the pad's own count unless given (a resuming pad sends
        /// the last message id it received).
        /// </summary>
        public JObject Call(int rpid, object rparams, long? lastMessageId = null)
        {
            long id = lastMessageId ?? ++this.rmsgid;
            this.client.Send(new { rpver = "1.0", rsid = this.rsid, rpid, rkey = "pad", rmsgid = id, rparams });
            while (true)
            {
                JObject frame = this.client.Read();
                if ((int)frame["ppid"] == rpid && (long)frame["pmsgid"] == id)
                {
                    return frame;
                }
                Keep(frame);
            }
        }

        /// <summary>
        /// The data of a request that succeeds.
        /// </summary>
        public JToken Ok(int rpid, object rparams = null)
        {
            JObject reply = Call(rpid, rparams ?? new { });
            Assert.True((int)reply["pret"] == 1, reply.ToString());
            return reply["presp"]["pdata"];
        }

        /// <summary>
        /// The message of a request refused with a business error.
        /// </summary>
        public string Refused(int rpid, object rparams)
        {
            JObject reply = Call(rpid, rparams);
            Assert.Equal(0, (int)reply["pret"]);
            Assert.Equal(300, (int)reply["perrorcode"]);
            return (string)reply["presp"]["pbserrmsg"];
        }

        /// <summary>
        /// The data of the first push of this id not yet taken (waiting for it if need be).
        /// </summary>
        public JToken Push(int ppid)
        {
            while (true)
            {
                JObject push = this.pushes.Find(p => (int)p["ppid"] == ppid);
                if (push != null)
                {
                    this.pushes.Remove(push);
                    return push["presp"]["pdata"];
                }
                Keep(this.client.Read());
            }
        }

        /// <summary>
        /// The data of the pushes of this id received so far (not waiting for any).
        /// </summary>
        public List<JToken> Received(int ppid)
        {
            return this.pushes.FindAll(p => (int)p["ppid"] == ppid).ConvertAll(p => p["presp"]["pdata"]);
        }

        private void Keep(JObject push)
        {
            this.pushes.Add(push);
            this.LastMessageId = Math.Max(this.LastMessageId, (long)push["pmsgid"]);
        }

        public void Dispose()
        {
            this.client.Dispose();
        }
    }
}
