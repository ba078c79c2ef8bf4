/*
 * Listens on a port, takes one client connection and reads values from it: raw bytes, 4- and
 * 8-byte integers, fixed-length UTF-8 strings and strings prefixed by a 2-byte count. Start must
 * run before AcceptTcpClient, and AcceptTcpClient must run before any read, because every read
 * uses the stream it creates. Each read first loops on DataAvailable, so the calling thread spins
 * until the client sends something. Integers are decoded by BitConverter from the bytes in the
 * order they were received.
 */
using System.Net.Sockets;
using System.Text;
using System;
namespace SocketDll
{
    public class SocketServer
    {
        /// <summary>
        /// 缓存大小
        /// </summary>
        private const int BufferSize = 1024;

       /// <summary>
       /// Only a port is given, so the listener accepts connections on every local address.
       /// </summary>
       private TcpListener tcpListener;
       private TcpClient tcpClient;
       /// <summary>
       /// Set only by AcceptTcpClient, and it stays null until that method runs.
       /// </summary>
       private NetworkStream stream;
           /// <summary>
           /// Only creates the listener; nothing is bound until Start runs.
           /// </summary>
           public SocketServer(int port)
        {
                tcpListener = new System.Net.Sockets.TcpListener(port);
            }
        /// <summary>
        /// 开始监听客户端连接
        /// </summary>
        public  void Start() {
            this.tcpListener.Start();
        }

        /// <summary>
        /// 监听客户端连接
        /// </summary>
        public  void AcceptTcpClient() {
            // Blocks until a client connects, and each further call replaces stream with the
            // newest connection.
            Socket socket= this.tcpListener.AcceptSocket();
            if (stream != null) stream.Close();
            stream = new NetworkStream(socket, true);
        }

        /// <summary>
        /// 读取信息
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public  int Read(byte[] buffer,int offset,int size) {
            int res = 0;
            //该方法相当坑，由于是socket编程，只有对方响应后，才有该属性。所以导致该方法需要在客户端发送信息之后才调用，否则代码会暂停，跟java相比缺少redLine方法
            while (!stream.DataAvailable);

             // The loop above ends as soon as any byte is available, so res is at most size and
             // may be less.
             res =stream.Read(buffer, offset, size);
            return res;
        }

        private void ReadFully(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0) throw new System.IO.EndOfStreamException();
                offset += n;
                count -= n;
            }
        }

        /// <summary>
        /// 读取一个Int
        /// </summary>
        /// <returns></returns>
        public  int ReadInt()
        {
            int res = -1;
            try
            {
                /** 创建一个读取文件的数组大小 */
                byte[] buffer = new byte[4];
                //该方法相当坑，由于是socket编程，只有对方响应后，才有该属性。所以导致该方法需要在客户端发送信息之后才调用，否则代码会暂停，跟java相比缺少redLine方法
                while (!stream.DataAvailable);
                /** 读取数据 */
                ReadFully(buffer, 0, buffer.Length);
                // On a little-endian machine the received bytes 05 00 00 00 decode as 5.
                res = BitConverter.ToInt32(buffer, 0);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            return res;
        }

        /// <summary>
        /// 读取一个Long
        /// </summary>
        /// <returns></returns>
        public  long ReadLong()
        {
            long res = 0;
            try
            {
                /** 创建一个读取文件的数组大小 */
                byte[] buffer = new byte[8];
                //该方法相当坑，由于是socket编程，只有对方响应后，才有该属性。所以导致该方法需要在客户端发送信息之后才调用，否则代码会暂停，跟java相比缺少redLine方法
                while (!stream.DataAvailable);
                /** 读取数据 */
                ReadFully(buffer, 0, buffer.Length);
                res = BitConverter.ToInt64(buffer, 0);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            return res;
        }

        /// <summary>
        /// 读取字符串的方式
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public  string ReadString(int len)
        {
            // Reads up to len bytes for a length both sides already know. Any exception, including
            // one from a negative len, is swallowed and the empty string is returned.
            string str = "";
            try
            {
                /** 创建一个读取文件的数组大小 */
                int readSize = 0;
                /** 读取文件的缓存 */
                byte[] buffer = new byte[len];
                //该方法相当坑，由于是socket编程，只有对方响应后，才有该属性。所以导致该方法需要在客户端发送信息之后才调用，否则代码会暂停，跟java相比缺少redLine方法
                while (!stream.DataAvailable);
                readSize = stream.Read(buffer, 0, buffer.Length);
                str = Encoding.UTF8.GetString(buffer, 0, readSize);
            }
            catch (Exception)
            {
                return str;
            }
            return str;
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        /// <returns></returns>
        public  string ReadUTF() {
            // The count may arrive without its body, which is why the method waits again before
            // reading the string bytes.
            string res = "";
            try
            {
                /** 创建一个两个字节的流 */
                byte[] bytes = new byte[2];
                int readSize = 0;
                //该方法相当坑，由于是socket编程，只有对方响应后，才有该属性。所以导致该方法需要在客户端发送信息之后才调用，否则代码会暂停，跟java相比缺少redLine方法
                while (!stream.DataAvailable);
                /** 读取数据 */
                ReadFully(bytes, 0, bytes.Length);

                /** 转换为长度整体 */
                int len = BitConverter.ToUInt16(bytes, 0);

                byte[] buffer = new byte[len];
                //该方法相当坑，由于是socket编程，只有对方响应后，才有该属性。所以导致该方法需要在客户端发送信息之后才调用，否则代码会暂停，跟java相比缺少redLine方法
                while (!stream.DataAvailable);
                ReadFully(buffer, 0, buffer.Length);

                res = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }

            return res;
        }

        /**
      * 在.net中都是高字节存放数据开始头，所以Java跟.net交互的字节数组需要交换下
      * @param buf
      * @return
      */
        public static byte[] convertBytes(byte[] buf)
        {
            // Makes the same reversed copy as SocketClient's version, so 01 02 becomes 02 01, and
            // buf is left unchanged.
            byte[] reversed = new byte[buf.Length];

            for (int i = 0; i < buf.Length; i++)
            {
                reversed[i] = buf[buf.Length - i - 1];
            }

            return reversed;
        }
    }
}
