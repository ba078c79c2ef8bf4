using System.IO.Pipes;
using System.Text;

namespace ELTAREL.IPC
{
    /// <summary>
    /// 命名管道客户端连接：消息以 UTF-8 文本写入，关闭连接即消息结束
    /// </summary>
    public class ClientPipeConnection : IInterProcessConnection
    {
        /// <summary>
        /// 等待服务端管道的毫秒数
        /// </summary>
        private const int ConnectTimeout = 5000;

        private readonly NamedPipeClientStream pipe;

        public ClientPipeConnection(string pipeName, string server)
        {
            pipe = new NamedPipeClientStream(server, pipeName, PipeDirection.Out);
        }

        public void Connect()
        {
            pipe.Connect(ConnectTimeout);
        }

        public void Write(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            pipe.Write(buffer, 0, buffer.Length);
            pipe.Flush();
        }

        public void Close()
        {
            pipe.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
