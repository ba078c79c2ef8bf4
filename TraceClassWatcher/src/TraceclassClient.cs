using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace FenmeNo.TraceClassWatcher
{
    public class TraceclassClient
    {
        /// <summary>
        /// TCP链接超时
        /// </summary>
        const int const_tcp_timeout = 2000;
        /// <summary>
        /// 用于侦听数据响应
        /// </summary>
        AutoResetEvent _receiveEvent = new AutoResetEvent(false);

        public TraceclassClient(string ip, int port)
        {
            this.IP = IPAddress.Parse(ip);
            this.Port = port;
        }

        public IPAddress IP { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// 响应回调
        /// </summary>
        public event EventHandler<ResponseArgs> OnResponse;

        public void SendRequest(TraceBoard.Core.JProtocal.JRequestMessage message)
        {
            Socket _clientSocket = new Socket(this.IP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                _clientSocket.Connect(IP.ToString(), Port);

                _clientSocket.ReceiveTimeout = const_tcp_timeout;
                _clientSocket.SendTimeout = const_tcp_timeout;
            }
            catch (Exception ex)
            {
                if (OnResponse != null)
                {
                    OnResponse(this, new ResponseArgs() { Status = Status.ConnectError, Data = ex.ToString() });
                }
                return;
            }

            if (!_clientSocket.Connected)
            {
                if (OnResponse != null)
                {
                    OnResponse(this, new ResponseArgs() { Status = Status.Error });
                }
                return;
            }

            try
            {
                String messageTemp = Newtonsoft.Json.JsonConvert.SerializeObject(message);
                byte[] buff = Encoding.UTF8.GetBytes(messageTemp);
                using (NetworkStream ns = new NetworkStream(_clientSocket))
                {
                    byte[] header = composePakageHeader(buff.Length);
                    ns.Write(header, 0, 8);
                    ns.Write(buff, 0, buff.Length);

                    GetReturnMessage(ns);

                    ns.Close();
                }
            }
            catch
            {
                if (OnResponse != null)
                {
                    OnResponse(this, new ResponseArgs() { Status = Status.Error });
                }
                return;
            }
            finally
            {
                _clientSocket.Close();
                _clientSocket.Dispose();
                _clientSocket = null;
                GC.Collect();
            }
        }

        byte[] magic = new byte[4] { 0x55, 0xAA, 0x55, 0xAA };

        /// <summary>
        /// 组合魔数与数据包字节数
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        byte[] composePakageHeader(int length)
        {
            byte[] result = new byte[8];
            byte[] lengthBytes = BitConverter.GetBytes(length);
            int magicLength = magic.Length;
            int lengthLength = lengthBytes.Length;
            //写入魔数
            for (int i = 0; i < magicLength; i++)
            {
                result[i] = magic[i];
            }

            for (int i = 0; i < lengthLength; i++)
            {
                result[magicLength + i] = lengthBytes[i];
            }

            return result;
        }

        byte[] buffer;
        /// <summary>
        /// 收到客户端返回的信息
        /// </summary>
        /// <param name="stream"></param>
        public string GetReturnMessage(NetworkStream stream)
        {
            lock (this)
            {
                string message = string.Empty;
                //取魔数
                buffer = new byte[sizeof(int)];
                ReadStreamBuffer(stream, sizeof(int), buffer);

                //取数据字节数
                buffer = new byte[sizeof(int)];
                ReadStreamBuffer(stream, sizeof(int), buffer);

                //读数据包
                int dataLength = BitConverter.ToInt32(buffer, 0);
                buffer = new byte[dataLength];
                ReadStreamBuffer(stream, dataLength, buffer);
                message = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                if (OnResponse != null)
                {
                    OnResponse(this, new ResponseArgs() { Data = message, Status = Status.OK });
                }
                return message;
            }
        }

        private void ReadStreamBuffer(NetworkStream stream, int totalBytes, byte[] outBuffer)
        {
            int offset = 0;
            int readed = 0;
            do
            {
                readed = stream.Read(outBuffer, offset, totalBytes - offset);

                if (readed == 0)
                {
                    throw new System.IO.IOException("ReadStreamBuffer:无法读取request流中字节");
                }

                offset += readed;
            }
            while (offset < totalBytes);
        }

    }
}
