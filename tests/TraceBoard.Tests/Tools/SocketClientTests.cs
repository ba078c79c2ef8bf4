using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Com.WY.Net.Sockets;
using SocketDll;
using Xunit;

namespace TraceBoard.Tests.Tools
{
    public class SocketClientTests
    {
        [Fact]
        public void WritesBigEndianValuesAndReadsThemBack()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The peer echoes what it receives, as the Java side of the cloud upload answers in kind.
            var peer = Task.Run(() =>
            {
                using (var s = listener.AcceptTcpClient())
                {
                    var stream = s.GetStream();
                    var buf = new byte[2 + 4 + 8 + 2 + 6];
                    int got = 0;
                    while (got < buf.Length) got += stream.Read(buf, got, buf.Length - got);
                    stream.Write(buf, 2, buf.Length - 2);
                    return buf;
                }
            });
            var client = new SocketClient("127.0.0.1", port);
            client.WriteShort(258);
            client.WriteInt(90005);
            client.WriteLong(1L << 40);
            client.WriteUTF("中文");
            client.Flush();
            byte[] sent = peer.Result;
            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x01, 0x5F, 0x95 }, new[] { sent[0], sent[1], sent[2], sent[3], sent[4], sent[5] });
            Assert.Equal(90005, client.ReadInt());
            Assert.Equal(1L << 40, client.ReadLong());
            Assert.Equal("中文", client.ReadUTF());
            client.Close();
            listener.Stop();
        }

        [Fact]
        public void ServerReadsAnIntAndAStringThatArriveInPieces()
        {
            int port = TcpPort.Free();
            var server = new SocketServer(port);
            server.Start();
            var peer = Task.Run(() =>
            {
                using (var c = new TcpClient("127.0.0.1", port) { NoDelay = true })
                {
                    var stream = c.GetStream();
                    byte[] value = BitConverter.GetBytes(90005);
                    byte[] text = Encoding.UTF8.GetBytes("中文");
                    // Each piece is its own segment: half an int, a count and then a string body in two parts.
                    foreach (byte[] piece in new[] { value.Take(2).ToArray(), value.Skip(2).ToArray(), new byte[] { (byte)text.Length, 0 }, text.Take(4).ToArray(), text.Skip(4).ToArray() })
                    {
                        stream.Write(piece, 0, piece.Length);
                        Thread.Sleep(100);
                    }
                }
            });
            server.AcceptTcpClient();

            Assert.Equal(90005, server.ReadInt());
            Assert.Equal("中文", server.ReadUTF());
            peer.Wait();
        }
    }
}
