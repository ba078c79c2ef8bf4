/*
 * Wraps one accepted TCP socket as a server-side connection that reads framed requests and writes
 * framed responses. The constructor arms an asynchronous read of a 4-byte header. OnReceiveData
 * classifies that header by its fourth byte, passes business requests to the application or
 * registers the connection, and then re-arms the read while still connected. GetRequestMessage
 * reads a length-prefixed UTF-8 body from the same stream. Sends take a slot from the
 * application's Sema and then the per-connection sync lock, and any socket or stream failure ends
 * in Disconnect, whose teardown runs only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.IO;
using TraceBoard.Core.Service;
using TraceBoard.Core.Utility;
using TraceBoard.Core.Objects;
using TraceBoard.Core.Interface;

namespace TraceBoard.Core
{
    public class JClient : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Chunk size for body reads and for copying outgoing data to the network stream, so data
        /// moves in pieces of at most 1024 bytes.
        /// </summary>
        private const int const_buffer_size = 1024;
        /// <summary>
        /// One buffer is reused by every BeginRead. The next read is armed only after OnReceiveData
        /// has examined the current contents, so two reads never fill it at once.
        /// </summary>
        private byte[] _header = new byte[4];
        /// <summary>
        /// Guards the constructor, Disconnect and both Send methods, so teardown cannot interleave
        /// with a frame being written.
        /// </summary>
        private object sync = new object();
        public ILogger Logger { get; private set; }
        public byte[] Header { get; set; }
        public object SyncRoot { get; set; }
        private ReaderWriterLock _locker= new ReaderWriterLock();

        public bool _isAlive = true;
        public bool HasError;
        /// <summary>
        /// Set by the constructor and cleared once by Disconnect; this flag, not the socket state,
        /// decides whether teardown and the next header read still happen.
        /// </summary>
        private bool isConnected;
        public Stream Stream
        {
            get { return this._stream; }
        }

        private TcpServer _tcpServer;
        public TcpServer Server
        {
            get { return this._tcpServer; }
        }

        public JApplication Application { get; private set; }

        private EventHandler<ServerMessageEventArgs> _OnSendMessage;
        private EventHandler<ServerMessageEventArgs> _OnRequestMessage;

        public event EventHandler<ServerMessageEventArgs> OnSendMessage
        {
            add { _OnSendMessage += value; }
            remove { _OnSendMessage -= value; }
        }

        public event EventHandler<ServerMessageEventArgs> OnRequestMessage
        {
            add { _OnRequestMessage += value; }
            remove { _OnRequestMessage -= value; }
        }

        public EventHandler Disconnected{ get; set; }

        //值越高，发送命令的优先级越高， > 0  为管理工具 ， = 100 为注册完成的客户端， < 100 为未注册的客户端
        public int Weight { get; set; }


        private long _id;
        public long ConnectionId
        {
            get { return _id; }
        }

        private System.Net.Sockets.Socket _socket;
        public System.Net.Sockets.Socket Socket
        {
            get
            {
                return _socket;
            }
        }

        private IPAddress _remoteIp;
        public IPAddress IpAddress
        {
            get { return _remoteIp; }
        }

        //发起请求软件的Id
        public int Source { get; set; }

        /// <summary>
        /// Socket.Connected reports the state as of the socket's last operation, so this can stay
        /// true for a vanished peer until a read or write fails.
        /// </summary>
        public bool IsAlive
        {
            get { return (this._socket != null && this._socket.Connected); }
        }


        private int _remotePort;
        private NetworkStream _stream;
        /// <summary>
        /// Holds the thread running OnReceiveData and is cleared when that callback ends, so it is
        /// non-null only while a header is being handled.
        /// </summary>
        Thread processingThread;
        public JClient(System.Net.Sockets.Socket socket, TcpServer tcpServer)
        {
            lock (sync)
            {
                Source = 255;
                this._socket = socket;
                // These timeouts make blocking Read and Write calls on this socket fail with an
                // IOException after 60 seconds instead of hanging. They do not bound the
                // asynchronous header read.
                this._socket.ReceiveTimeout = 60000;
                this._socket.SendTimeout = 60000;
                this._tcpServer = tcpServer;
                this.Logger = tcpServer.Application.Logger;
                IPEndPoint remoteIpEndPoint = (IPEndPoint)(this._socket.RemoteEndPoint);
                this.isConnected = true;
                this._remoteIp = remoteIpEndPoint.Address;
                this._remotePort = remoteIpEndPoint.Port;
                Console.WriteLine(string.Format("{0}:{1}", this._remoteIp, this._remotePort));
                // The id keys this connection in ClientManager and is copied into every message
                // event raised below.
                this._id = tcpServer.Application.CreateConnectionId();
                // The OnClosed subscription keeps this object reachable from the server until
                // Disconnect removes it.
                this._tcpServer.OnClosed += new EventHandler<ServerEventArgs>(server_Stopping);
                this.OnRequestMessage += new EventHandler<ServerMessageEventArgs>(client_OnRequestMessage);
                this.OnSendMessage += new EventHandler<ServerMessageEventArgs>(client_OnSendMessage);
                // The second argument makes the stream own the socket, so closing the stream in
                // Disconnect also closes the socket.
                _stream = new NetworkStream(this._socket, true);
                try
                {
                    // Arms the first header read. OnReceiveData runs when data arrives, possibly
                    // fewer than 4 bytes, or when the peer closes.
                    _stream.BeginRead(_header, 0, _header.Length, new AsyncCallback(OnReceiveData), this);
                }
                catch (System.IO.IOException e)
                {
                    // A failure here tears the connection down and rethrows, so the caller gets
                    // the exception instead of a dead connection object.
                    Disconnect();
                    Logger.Error(e.ToString());
                    throw e;
                }
            }
        }

        private void server_Stopping(object sender, ServerEventArgs e)
        {
            // Disconnects only while a receive callback is running; a connection idle between
            // reads is not closed by this handler.
            if (processingThread != null)
            {
                this.Disconnect();
            }
        }

        private void client_OnSendMessage(object sender, ServerMessageEventArgs e)
        {
            // Outgoing messages whose JSON text contains either ppid marker are not logged. The
            // match is a plain substring check, so the exact text with no space after the colon
            // matters. Every other message becomes one msg line with the tick count, server source
            // code, connection id and address.
            if (!e.Message.Contains("\"ppid\":310010") && !e.Message.Contains("\"ppid\":300010"))
            {
                Logger.Info("<msg time=\"{0}\" from=\"{1}\" connectionid=\"{2}\" ip=\"{3}\">{4}</msg>", DateTime.Now.Ticks, (int)MessageSource.Server, e.ConnectionId, e.IpAddress, e.Message);
            }
        }

        private void client_OnRequestMessage(object sender, ServerMessageEventArgs e)
        {
            // The same filter as the send log, applied to the rpid field of incoming requests;
            // these lines are tagged with the client source code.
            if (!e.Message.Contains("\"rpid\":310010") && !e.Message.Contains("\"rpid\":300010"))
            {
                Logger.Info("<msg time=\"{0}\" from=\"{1}\" connectionid=\"{2}\" ip=\"{3}\">{4}</msg>", DateTime.Now.Ticks, (int)MessageSource.Client, e.ConnectionId, e.IpAddress, e.Message);
            }
        }

        /// <summary>
        /// The isConnected check under sync runs teardown once, so later calls from catch blocks,
        /// Dispose or server shutdown only write the log line, which comes before the lock.
        /// </summary>
        internal void Disconnect()
        {
            Logger.Error("断开连接！！！");

            lock (sync)
            {
                if (this.isConnected)
                {
                    if (this.Disconnected != null)
                    {
                        // Handlers run inside sync before the stream and socket close, so they see
                        // the connection still open. A handler that throws skips the closing steps
                        // below and leaves isConnected true.
                        this.Disconnected(this, new ServerConnectionEventArgs(this));
                    }
                    this._stream.Close();
                    if (_socket.Connected)
                    {
                        _socket.Disconnect(false);
                    }                  
                    this._socket.Close();
                    this.isConnected = false;

                    //客户端发送事件
                    this.OnSendMessage -= new EventHandler<ServerMessageEventArgs>(client_OnSendMessage);
                    //客户端接受事件
                    this.OnRequestMessage -= new EventHandler<ServerMessageEventArgs>(client_OnRequestMessage);
                    // Removing with new delegate instances works because delegates compare equal
                    // by target and method. Dropping the OnClosed subscription lets the server
                    // release this client.
                    this._tcpServer.OnClosed -= new EventHandler<ServerEventArgs>(server_Stopping);
                    System.GC.SuppressFinalize(this);

                    
                }
            }
        }

        /// <summary>
        /// Completion callback for the header read. It holds the socket's lock while it classifies
        /// the header, runs the request and re-arms the read, so one connection handles one request
        /// at a time.
        /// </summary>
        private void OnReceiveData(IAsyncResult ar)
        {
            Logger.Debug("JClient::OnReceiveData");
            // Only the thread handling this client's data right now is the one to stop on server_Stopping.
            processingThread = Thread.CurrentThread;
            lock (_socket)
            {
                try
                {
                    // A callback can still complete after Disconnect has closed the stream, and
                    // returning here skips EndRead on that closed stream.
                    if (!this.isConnected)
                    {
                        return;
                    }
                    int numberOfReadBytes = _stream.EndRead(ar);
                    // Zero bytes means the peer closed its side of the connection.
                    if (numberOfReadBytes < 1)
                    {
                        this.Disconnect();
                        return;
                    }
                    // Only the fourth header byte decides the type, so a frame starting 55 AA 55
                    // AA is classified as a business request.
                    PackageType header = ParserToPackType(_header);
                    if (header == PackageType.Invalid)
                    {
                        Logger.Error("[Received invalid header]");
                        this.Disconnect();
                        return;
                    }

                    // Execute is called on this callback thread, and the next header is read only
                    // after it returns. A BeatConnection header falls through and only re-arms the
                    // read.
                    if (header == PackageType.BusinessRequest)
                    {
                        JApplication.Current.Execute(new JContext(this));
                    }
                    else if (header == PackageType.UnitTest)
                    {
                        JApplication.Current.RegistryConnection(this);
                    }
                    // Execute or registration may have disconnected this client, so the read is
                    // re-armed only while the connection is still up.
                    if (isConnected)
                    {
                        _stream.BeginRead(_header, 0, _header.Length, new AsyncCallback(OnReceiveData), this);
                    }
                }
                catch (SocketException se)
                {
                    // Every failure, including an aborted thread, ends the connection instead of
                    // escaping the I/O callback.
                    Logger.Debug("JClient OnReceiveData: " + se.ToString());
                    this.Disconnect();
                }
                catch (IOException se)
                {
                    Logger.Debug("JClient OnReceiveData: " + se.ToString());
                    this.Disconnect();
                }
                catch (ThreadAbortException se)
                {
                    Logger.Debug("JClient OnReceiveData: " + se.ToString());
                    this.Disconnect();
                }
                catch (Exception ex)
                {
                    Logger.Debug("JClient OnReceiveData: " + ex.ToString());
                    this.Disconnect();
                }
                finally
                {
                    // Runs even on the early returns, so server_Stopping sees no active handler
                    // once this callback ends.
                    processingThread = null;
                }
            }
        }
        /// <summary>
        /// Reads one request body: a 4-byte length, then that many bytes decoded as UTF-8.
        /// BitConverter uses the machine's byte order, so on a little-endian host 05 00 00 00 means
        /// 5 bytes, and a length of 0 yields an empty string. It locks this object rather than
        /// sync, so it does not contend with Send.
        /// </summary>
        public string GetRequestMessage()
        {
            lock (this)
            {
                string returnValue = string.Empty;
                byte[] outBuffer = new byte[4];
                ReadStreamBuffer(4, outBuffer);
                int messageLength = BitConverter.ToInt32(outBuffer, 0);
                // On a little-endian host, a last prefix byte of 0x80 or more gives a negative
                // length, which is rejected before any body read.
                if (messageLength < 0)
                {
                    throw new IOException("GetRequestMessage: invalid message length " + messageLength);
                }
                outBuffer = ReadMessageBody(messageLength);
                returnValue = System.Text.Encoding.UTF8.GetString(outBuffer, 0, outBuffer.Length);

                // The request event, and so its log line, fires only after the whole body has been
                // read and decoded.
                if (this._OnRequestMessage != null)
                {
                    this._OnRequestMessage(this, new ServerMessageEventArgs() { ConnectionId = this.ConnectionId, IpAddress = this.IpAddress.ToString(), IsSucceeded = true, Message = returnValue });
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Loops until exactly totalBytes are collected, since Read may return fewer than
        /// requested. Each call asks for at most 1024 bytes, so a 2500-byte body takes at least
        /// three reads. A zero return means the stream ended early and aborts the request.
        /// </summary>
        private byte[] ReadMessageBody(int totalBytes)
        {
            using (MemoryStream body = new MemoryStream())
            {
                byte[] chunk = new byte[const_buffer_size];
                int remaining = totalBytes;
                while (remaining > 0)
                {
                    int count = _stream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                    if (count == 0)
                    {
                        throw new IOException("ReadStreamBuffer:无法读取request流中字节");
                    }
                    body.Write(chunk, 0, count);
                    remaining -= count;
                }
                return body.ToArray();
            }
        }

        /// <summary>
        /// Fills outBuffer from offset 0, looping over short reads; a 4-byte prefix arriving as 1
        /// then 3 bytes takes two reads.
        /// </summary>
        private void ReadStreamBuffer(int totalBytes, byte[] outBuffer)
        {
            int numberOfReadBytes = 0;
            int count = 0;
            do
            {
                count = _stream.Read(outBuffer, numberOfReadBytes, totalBytes - numberOfReadBytes);
                if (count == 0)
                {
                    throw new IOException("ReadStreamBuffer:无法读取request流中字节");
                }
                numberOfReadBytes += count;
            }
            while (numberOfReadBytes < totalBytes);
        }

        /// <summary>
        /// Writes one framed response: the message's JSON as UTF-8 behind the 8-byte header from
        /// GetPakageHeader. Sema is taken before the per-connection sync lock and is released in
        /// finally on every path. The sync lock keeps two frames to one stream from interleaving.
        /// </summary>
        public void Send(JProtocal.JResponseMessage message)
        {
            Logger.Debug("JClient::Send");
            try
            {
                Server.Application.Sema.WaitOne();
                lock (sync)
                {
                    string toSendStr = message.ToJson();
                    byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(toSendStr);
                    byte[] header = GetPakageHeader(messageBytes.Length);
                    // Header and body are assembled in memory, then copied to the network stream
                    // in chunks of up to 1024 bytes and flushed.
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        memoryStream.Write(header, 0, header.Length);
                        memoryStream.Write(messageBytes, 0, messageBytes.Length);
                        memoryStream.Position = 0;

                        memoryStream.CopyTo(this._stream, const_buffer_size);
                        _stream.Flush();

                        // The send event, and with it the log entry, fires only after the flush
                        // has succeeded.
                        if (_OnSendMessage != null)
                    {
                        this._OnSendMessage(this, new ServerMessageEventArgs() { ConnectionId = this.ConnectionId, Message = toSendStr, IpAddress = this.IpAddress.ToString(), IsSucceeded = true });
                    }
                    }                
                }
            }
            catch (SocketException se)
            {
                Logger.Debug("JClient Send(message): " + se.ToString());
                this.Disconnect();
            }
            catch (IOException ex)
            {
                // Every IOException disconnects, but it is rethrown unless it wraps a
                // SocketException, so only non-socket stream errors reach the caller. The other
                // exception types are swallowed after Disconnect.
                Logger.Debug("JClient Send(message): " + ex.ToString());

                this.Disconnect();
                if (!(ex.InnerException is SocketException))
                {
                    throw;
                }
            }
            catch (ThreadAbortException ex)
            {
                Logger.Debug("JClient Send(message): " + ex.ToString());
                this.Disconnect();
            }
            catch (Exception ex)
            {
                Logger.Debug("JClient Send(message): " + ex.ToString());
                this.Disconnect(); 
            }
            finally
            {
                Server.Application.Sema.Release();
            }
        }

        /// <summary>
        /// Sends raw stream content behind a 4-byte length in machine byte order, with no tag
        /// bytes, unlike the JSON Send. Content is copied from the stream's current position, and
        /// no send event is raised.
        /// </summary>
        public void Send(Stream stream)
        {
            try
            {
                Server.Application.Sema.WaitOne();
                lock (sync)
                {
                    long totalLength = stream.Length;
                    _stream.Write(BitConverter.GetBytes((int)totalLength), 0, 4);
                    stream.CopyTo(this._stream, const_buffer_size); 
                    _stream.Flush();                    
                }
            }
            catch (SocketException se)
            {
                Logger.Debug("JClient Send(Stream): " + se.ToString());
                this.Disconnect();
            }
            catch (IOException e)
            {
                Logger.Debug("JClient Send(Stream): " + e.ToString());
                this.Disconnect();
                if (!(e.InnerException is SocketException))
                {
                    throw ;
                }  
            }
            catch (ThreadAbortException e)
            {
                Logger.Debug("JClient Send(Stream): " + e.ToString());
                this.Disconnect();
            }
            catch (Exception ex)
            {
                Logger.Debug("JClient Send(Stream): " + ex.ToString());
                this.Disconnect();
            }
            finally
            {
                Server.Application.Sema.Release();
            }
        }

        /// <summary>
        /// Builds the 8-byte response header: the four tag bytes followed by the length, lowest
        /// byte first. For a 300-byte body it returns 55 AA 55 AA 2C 01 00 00.
        /// </summary>
        public static byte[] GetPakageHeader(int length)
        {
            byte[] tag = new byte[] { 0x55, 0xaa, 0x55, 0xaa };
            byte[] contentLengths = new byte[8];
            byte[] lengths = Int2Bytes(length);
            int tagLength = tag.Length;
            int lengthsLength = lengths.Length;
            for (int i = 0; i < tagLength; i++)
            {
                contentLengths[i] = tag[i];
            }
            for (int i = 0; i < lengthsLength; i++)
            {
                contentLengths[tagLength + i] = lengths[i];
            }
            return contentLengths;
        }

        /// <summary>
        /// Classifies a header by its fourth byte only: AA is BusinessRequest, 55 is
        /// BeatConnection, DD is UnitTest, and anything else is Invalid. The first three bytes are
        /// not checked.
        /// </summary>
        private PackageType ParserToPackType(byte[] header)
        {
            if (header[3] == 0xAA)
            {
                return PackageType.BusinessRequest;  
            }
            else if (header[3] == 0x55)
            {
                return PackageType.BeatConnection;  
            }
            else if (header[3] == 0xDD)
            {
                return PackageType.UnitTest;
            }
            return PackageType.Invalid;
        }

        /// <summary>
        /// Rebuilds an int from four bytes, lowest first; each masked pair of terms adds back up to
        /// that byte's own value. For 2C 01 00 00 it gives 44 + (1 &lt;&lt; 8) = 300, and a last
        /// byte of 0x80 or more yields a negative result.
        /// </summary>
        private static int Bytes2Int(byte[] buf, int offset)
        {
            int value = 0;
            value = ((buf[offset] & 0x80) != 0 ? 0x80 : 0) +
              (buf[offset] & 0x7F);
            int nextByte = ((buf[offset + 1] & 0x80) != 0 ? 0x80 : 0) +
              (buf[offset + 1] & 0x7F);
            value = value + (nextByte << 8);
            nextByte = ((buf[offset + 2] & 0x80) != 0 ? 0x80 : 0) +
              (buf[offset + 2] & 0x7F);
            value = value + (nextByte << 16);
            nextByte = ((buf[offset + 3] & 0x80) != 0 ? 0x80 : 0) +
              (buf[offset + 3] & 0x7F);
            value = value + (nextByte << 24);
            return value;
        }

        /// <summary>
        /// Splits an int into four bytes, lowest first, so 300 becomes 2C 01 00 00, the order
        /// Bytes2Int reads back.
        /// </summary>
        private static byte[] Int2Bytes(int val)
        {
            return new byte[] { (byte)(val & 0xFF), (byte)((val & 0xFF00) >> 8), (byte)((val & 0xFF0000) >> 16), (byte)((val & 0xFF000000) >> 24) };
        }

        /// <summary>
        /// Disposing just disconnects; because of the isConnected guard, repeated calls only log.
        /// </summary>
        public void Dispose()
        {
            this.Disconnect();
        }
    }
}
