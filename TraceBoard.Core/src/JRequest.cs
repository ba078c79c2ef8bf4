using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;
using TraceBoard.Core.JProtocal;

namespace TraceBoard.Core
{
    /// <summary>
    /// A client's request: its header values (rpver, rsid, rpid, rkey, rmsgid) by name, its
    /// parameters (rparams) and the connection it came on.
    /// </summary>
    public class JRequest
    {
        public JRequest(JClient client, JRequestMessage message)
        {
            this.ConnectionId = client.ConnectionId;
            this.IpAddress = client.IpAddress;
            this.Message = message;
            this.Header = new Dictionary<string, dynamic>
            {
                { "rpver", message.rpver },
                { "rsid", message.rsid },
                { "rpid", message.rpid },
                { "rkey", message.rkey },
                { "rmsgid", message.rmsgid },
            };
            this.Params = message.rparams as JObject;
        }

        public long ConnectionId { get; private set; }

        public IPAddress IpAddress { get; private set; }

        public JRequestMessage Message { get; private set; }

        public Dictionary<string, dynamic> Header { get; private set; }

        public JObject Params { get; private set; }
    }
}
