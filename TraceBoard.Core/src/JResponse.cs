using System.IO;
using TraceBoard.Core.Service;

namespace TraceBoard.Core
{
    /// <summary>
    /// The answering side of a request: pushes to any connection (also after the request has ended,
    /// from a task), the message buffer of reconnecting clients, and OutputStream, whose bytes (if
    /// any) go to the requesting client before the reply.
    /// </summary>
    public class JResponse
    {
        private TcpServer _server;

        public JResponse(TcpServer server)
        {
            this._server = server;
            this.OutputStream = new MemoryStream();
        }

        public Stream OutputStream { get; private set; }

        public void PushDataTo(long connectionId, int pid, object data = null)
        {
            this._server.SendTo(connectionId, pid, data);
        }

        public void UpdateConnection(long oldConnectionId, long newConnectionId)
        {
            this._server.UpdateConnection(oldConnectionId, newConnectionId);
        }

        public void SendBuffer(long connectionId, long fromMessageId)
        {
            this._server.SendBuffer(connectionId, fromMessageId);
        }
    }
}
