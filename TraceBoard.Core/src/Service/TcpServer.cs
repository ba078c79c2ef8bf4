using System;
using System.Net;
using System.Net.Sockets;
using TraceBoard.Core.JProtocal;
using TraceBoard.Core.Objects;

namespace TraceBoard.Core.Service
{
    /// <summary>
    /// The class server's TCP listener on every address of the configured port: each accepted
    /// socket becomes a JClient (which reads its requests and hands them to JApplication.Execute);
    /// pushes go to connections by id, by a filter on source and address, or to all.
    /// </summary>
    public class TcpServer : ServiceBase
    {
        private TcpListener _listener;
        private MessageBuffer _buffer;

        public TcpServer(JApplication application, int port, BufferRulesCollection rules)
            : base(ServiceTypes.Json)
        {
            this.Application = application;
            this.Port = port;
            this._buffer = new MessageBuffer(rules);
        }

        public JApplication Application { get; private set; }

        /// <summary>
        /// The listening port (once started, the one the system gave when the configured port is 0).
        /// </summary>
        public int Port { get; private set; }

        public event EventHandler<ServerEventArgs> OnClosed;

        public event EventHandler<ServerConnectionEventArgs> OnDisconnected;

        public override void Start()
        {
            this._listener = new TcpListener(IPAddress.Any, this.Port);
            this._listener.Start();
            this.Port = ((IPEndPoint)this._listener.LocalEndpoint).Port;
            this._listener.BeginAcceptSocket(OnAccept, this._listener);
        }

        public override void Stop()
        {
            if (this._listener == null)
            {
                return;
            }
            // Cleared first: the pending accept that Stop ends then finds no listener of its own to re-arm.
            TcpListener listener = this._listener;
            this._listener = null;
            listener.Stop();
            if (this.OnClosed != null)
            {
                this.OnClosed(this, new ServerEventArgs() { Server = this });
            }
            ClientManager.Instance.CloseAll();
        }

        public void SendTo(long connectionId, int pid, object data)
        {
            JResponseMessage message = new JResponseMessage()
            {
                pret = 1,
                ppid = pid,
                pmsgid = JResponseMessage.NewMessageId(),
                perrorcode = (int)StatusCode.Succeed,
                presp = new presp() { pdata = data },
            };
            this._buffer.Add(connectionId, message);
            JClient client = ClientManager.Instance.GetByID(connectionId);
            if (client != null)
            {
                client.Send(message);
            }
        }

        /// <summary>
        /// Pushes to every connection for which filter(source, address) is true.
        /// </summary>
        public void SendTo(Func<int, IPAddress, bool> filter, int pid, object data)
        {
            foreach (JClient client in ClientManager.Instance.GetAllConnections())
            {
                if (filter(client.Source, client.IpAddress))
                {
                    SendTo(client.ConnectionId, pid, data);
                }
            }
        }

        public void SendToAll(int pid, object data)
        {
            SendTo((source, address) => true, pid, data);
        }

        /// <summary>
        /// A client that logged on again on a new connection keeps the pushes buffered for its old one.
        /// </summary>
        public void UpdateConnection(long oldConnectionId, long newConnectionId)
        {
            this._buffer.Move(oldConnectionId, newConnectionId);
        }

        /// <summary>
        /// Sends the connection again the buffered pushes newer than fromMessageId.
        /// </summary>
        public void SendBuffer(long connectionId, long fromMessageId)
        {
            JClient client = ClientManager.Instance.GetByID(connectionId);
            if (client == null)
            {
                return;
            }
            foreach (JResponseMessage message in this._buffer.GetMessages(connectionId, fromMessageId))
            {
                client.Send(message);
            }
        }

        private void OnAccept(IAsyncResult ar)
        {
            TcpListener listener = (TcpListener)ar.AsyncState;
            Socket socket;
            try
            {
                socket = listener.EndAcceptSocket(ar);
            }
            catch (Exception ex)
            {
                if (listener == this._listener)
                {
                    this.Application.Logger.Error("TcpServer accept: {0}", ex);
                    listener.BeginAcceptSocket(OnAccept, listener);
                }
                return;
            }
            listener.BeginAcceptSocket(OnAccept, listener);

            try
            {
                JClient client = new JClient(socket, this);
                client.Disconnected = OnClientDisconnected;
                ClientManager.Instance.Add(client);
                if (!client.IsAlive)
                {
                    ClientManager.Instance.Remove(client.ConnectionId);
                    return;
                }
                this.Application.OnClientCreated(client);
            }
            catch (Exception ex)
            {
                this.Application.Logger.Error("TcpServer new connection: {0}", ex);
            }
        }

        private void OnClientDisconnected(object sender, EventArgs e)
        {
            JClient client = (JClient)sender;
            ClientManager.Instance.Remove(client.ConnectionId);
            if (this.OnDisconnected != null)
            {
                this.OnDisconnected(this, (ServerConnectionEventArgs)e);
            }
        }
    }
}
