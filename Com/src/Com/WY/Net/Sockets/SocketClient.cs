/*
 * Wraps one TCP connection to a server and sends values in big-endian form: raw byte ranges, 2-,
 * 4- and 8-byte integers, UTF-8 strings after a 2-byte length, and files after an 8-byte length,
 * optionally starting at an offset. The constructor opens the connection and the single stream
 * every other method uses, so it must succeed before any other call, and Close ends both. Reads
 * turn the same big-endian layout back into numbers by reversing the received bytes before
 * BitConverter decodes them. Most methods print an exception's message to the console and then
 * rethrow it.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Com.WY.Net.Sockets
{
    public class SocketClient
    {
        /**流的缓存大小*/
        private const int BufferSize = 1024;

        /** 连接端口 */
        private TcpClient tcpClient;
        /** 打开网络通信 */
        private NetworkStream stream;

        /**
         * <p>连接指定的主机和端口的服务器</p>
         * @param hostname
         * @param port
         */
        public SocketClient(string hostname, int port)
        {
            // Each catch below does the same thing. If the client was never created, it prints the
            // host, port and message. If the client was created but a later step failed, it closes
            // the client so the socket is released. Either way it rethrows, so no half-built
            // instance reaches the caller.
            try
            {
                /** 打开TCP连接 */
                tcpClient = new TcpClient(hostname, port);
                // Both timeouts are in milliseconds, so 120000 is two minutes; a stalled read or
                // write on the stream fails after that long.
                tcpClient.ReceiveTimeout = 120000;
                tcpClient.SendTimeout = 120000;
                /** 建立输入输出流 */
                stream = tcpClient.GetStream();
            }
            catch (ArgumentNullException e)
            {
                // tcpClient is still null only when the TcpClient constructor itself threw, for
                // example on a null host or a port outside 0 to 65535.
                if (tcpClient == null)
                {
                    Console.WriteLine("Socket 客户端连接地址为{0}：端口为{1}的服务器端失败！", hostname, port);
                    Console.WriteLine(e.Message);
                }
                else
                {
                    tcpClient.Close();
                }
                throw e;
            }
            catch (ArgumentOutOfRangeException e)
            {
                if (tcpClient == null)
                {
                    Console.WriteLine("Socket 客户端连接地址为{0}：端口为{1}的服务器端失败！", hostname, port);
                    Console.WriteLine(e.Message);
                }
                else
                {
                    tcpClient.Close();
                }
                throw e;
            }
            catch (SocketException e)
            {
                if (tcpClient == null)
                {
                    Console.WriteLine("Socket 客户端连接地址为{0}：端口为{1}的服务器端失败！", hostname, port);
                    Console.WriteLine(e.Message);
                }
                else
                {
                    tcpClient.Close();
                }
                throw e;
            }
            catch (ObjectDisposedException e)
            {
                if (tcpClient == null)
                {
                    Console.WriteLine("Socket 客户端连接地址为{0}：端口为{1}的服务器端失败！", hostname, port);
                    Console.WriteLine(e.Message);
                }
                else
                {
                    tcpClient.Close();
                }
                throw e;
            }
            catch (InvalidOperationException e)
            {
                if (tcpClient == null)
                {
                    Console.WriteLine("Socket 客户端连接地址为{0}：端口为{1}的服务器端失败！", hostname, port);
                    Console.WriteLine(e.Message);
                }
                else
                {
                    tcpClient.Close();
                }
                throw e;
            }
        }

        /**
        * @param buffer 写入的内容
        */
        public void Write(byte[] buffer)
        {
            // No length goes out with the bytes, so the receiver must already know how many to
            // expect.
            try
            {
                stream.Write(buffer,0,buffer.Length);
            }
            catch (ArgumentNullException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            catch (ArgumentOutOfRangeException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            catch (ObjectDisposedException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
          * @param buffer 写入的内容
          * @param offset 偏移量
          * @param size 长度
          */
        public void Write(byte[] buffer, int offset, int size)
        {
            // For a 10-byte array, offset 4 with size 6 sends the last six bytes, while offset 4
            // with size 7 makes the stream throw ArgumentOutOfRangeException, which is printed and
            // rethrown.
            try
            {
                stream.Write(buffer,offset, size);
            }
            catch (ArgumentNullException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            catch (ArgumentOutOfRangeException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            catch (ObjectDisposedException e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
         * 写入文件
         * @param path
         */
        public void WriteFile(string path)
        {
            try
            {
                // FileShare.None makes the open fail while another process holds the file, and it
                // keeps others from opening the file while it is being sent.
                using (FileStream fis = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    /** 一次性发送文件的大小 */
                    long len = fis.Length;
                    // The length goes out before any content so the receiver knows how many bytes
                    // follow; an empty file sends only these 8 bytes.
                    WriteLong(len);
                    /** 创建读取的流的缓存 */
                    byte[] buffer = new byte[BufferSize];
                    int readSize = 0;
                    // Read returns 0 only at end of file, which ends the loop, and each pass sends
                    // exactly what was read, so a 2500-byte file goes out as 1024, 1024 and 452
                    // bytes.
                    while ((readSize = fis.Read(buffer, 0, BufferSize)) != 0)
                    {
                        if (readSize <= buffer.Length)
                        {
                            stream.Write(buffer, 0, readSize);
                        }
                        else
                        {
                            stream.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Bytes already written stay sent when a later step fails, so the receiver may get
                // a length header followed by fewer bytes.
                Console.WriteLine(e.Message);
                throw e;
            }
        }


        /**
         * 支持断点续传功能
         * @param path
         * @param offset
         * @throws IOException
         */
        public void WriteFile(string path, long offset)
        {
            // Sends only what lies past offset. For a 5000-byte file and offset 3000 the header
            // says 2000, and the data is bytes 3000 through 4999, copied in the same 1024-byte
            // chunks as the whole-file version.
            try
            {
                using (FileStream fis = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    /** 一次性发送文件的大小 */
                    long len = fis.Length - offset;
                    WriteLong(len);
                    /** 创建读取的流的缓存 */
                    byte[] buffer = new byte[BufferSize];
                    fis.Seek(offset, SeekOrigin.Begin);
                    int readSize = 0;
                    while ((readSize = fis.Read(buffer, 0, BufferSize)) != 0)
                    {
                        if (readSize <= buffer.Length)
                        {
                            stream.Write(buffer, 0, readSize);
                        }
                        else
                        {
                            stream.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
         * 
         * @param str
         * @throws IOException
         */
        public void WriteUTF(string str)
        {
            // A string goes out as a 2-byte big-endian byte count and then its UTF-8 bytes;
            // "héllo" encodes to 6 bytes, so 00 06 precedes them.
            try
            {
                /** 该函数支持3字节UTF */
                /** 得到某些标准中定义的指定编码方案的编码对象 */
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                /** 数组的长度 */
                int count = bytes.Length;
                /** 将编码的长度转换成以2个字节的字节数组 */
                byte[] info = int2Bytes(count, 2);
                /** 写入数组的长度 */
                stream.Write(info, 0, info.Length);
                /** 写入数组本身 */
                stream.Write(bytes, 0, count);
            }
            catch (Exception e)
            {
                // A null string makes GetBytes throw before anything is written, so nothing
                // reaches the stream.
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
         * 
         * @param str
         * @param isBase64Coding 是否进行Base64编码
         * @throws IOException
         */
        public void WriteUTF(string str, bool isBase64Coding)
        {
            // With isBase64Coding the UTF-8 bytes are turned into Base64 text, and that text is
            // sent in the same framing, so "hi" goes out as "aGk=" with a count of 4. Without the
            // flag this sends exactly what WriteUTF(str) does.
            try
            {
                /** 该函数支持3字节UTF */
                /** 得到某些标准中定义的指定编码方案的编码对象 */
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                if (isBase64Coding)
                {
                    str = Convert.ToBase64String(bytes);
                }
                byte[] data = Encoding.UTF8.GetBytes(str);
                /** 数组的长度 */
                int count = data.Length;
                /** 将编码的长度转换成以2个字节的字节数组 */
                byte[] info = int2Bytes(count, 2);
                /** 写入数组的长度 */
                stream.Write(info, 0, info.Length);
                /** 写入数组本身 */
                stream.Write(data, 0, count);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
         * 写入一个short类型的整数,占2个字节
         * @param v 取其中的2个字节
         * @throws IOException
         */
        public void WriteShort(short v)
        {
            // 258 goes out as 01 02, and -1 as FF FF, because the widened value keeps its sign
            // bits when shifted.
            try
            {
                byte[] info = short2Bytes(v, 2);
                stream.Write(info, 0, info.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
         * 写入一个int类型的整数，占4个字节
         * @param v 取其中的4个字节
         * @throws IOException
         */
        public void WriteInt(int v)
        {
            try
            {
                byte[] info = int2Bytes(v, 4);
                stream.Write(info, 0, info.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }

        /**
         * 写入一个long类型的整数，占8个字节
         * @param v 取其8个字节
         * @throws IOException
         */
        public void WriteLong(long v)
        {
            try
            {
                byte[] info = long2Bytes(v, 8);
                stream.Write(info, 0, info.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
        }
        /**
         * <p>将缓冲区的数据写入客户端的输出字节流中</p>
         * <p><br/><br/>
         * 当应用程序需要立即传送缓冲区数据到服务器时,可以将输出流进行刷新
         * </p>
         */
        public void Flush()
        {
            stream.Flush();
        }

        /**
         * <p>关闭客户端</p>
         */
        public void Close()
        {
            // Nothing reopens the connection, so after this every other method on the instance
            // fails.
            stream.Close();
            tcpClient.Close();
        }

        /**
         * <p>读取数据</p>
         * @param buffer 返回的信息
         * @return
         */
        public int Read(byte[] buffer, int offset, int size)
        {
            /** 读取服务器返回的信息 */
            int res = stream.Read(buffer, offset, size);

            // The result can be fewer than size; 0 means the server closed the connection.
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
        /// The counterpart of WriteInt: the four received bytes 00 00 00 05 are reversed and
        /// decoded as 5.
        /// </summary>
        public int ReadInt()
        {
            int res = -1;
            try
            {
                /** 创建一个读取文件的数组大小 */
                byte[] buffer = new byte[4];
                /** 读取数据 */
                ReadFully(buffer, 0, buffer.Length);
                /** 因为c#是高字节存放数据开始头，所以需要进行翻转 */ ;
                res = BitConverter.ToInt32(convertBytes(buffer), 0);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            return res;
        }

        /// <summary>
        /// The counterpart of WriteLong, so a WriteFile header read here gives the number of
        /// content bytes that follow it.
        /// </summary>
        public long ReadLong()
        {
            long res = 0;
            try
            {
                /** 创建一个读取文件的数组大小 */
                byte[] buffer = new byte[8];
                /** 读取数据 */
                ReadFully(buffer, 0, buffer.Length);
                res = BitConverter.ToInt64(convertBytes(buffer), 0);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }
            return res;
        }

        /**
         * 字符串传输优化重写
         * @return
         * @throws IOException
         */
        public String ReadUTF()
        {
            // Reads the framing WriteUTF produces: a 2-byte big-endian count, then that many bytes
            // decoded as UTF-8.
            string res = "";
            try
            {
                /** 创建一个两个字节的流 */
                byte[] bytes = new byte[2];
                /** 读取数据 */
                ReadFully(bytes, 0, bytes.Length);

                /** 转换为长度整体 */
                int len = BitConverter.ToUInt16(convertBytes(bytes), 0);

                byte[] buffer = new byte[len];
                ReadFully(buffer, 0, buffer.Length);

                // All len bytes are read before decoding, and a count of 0 gives the empty string.
                res = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw e;
            }

            return res;
        }

        /***
         * 数据转换,int是4位，这里是在java程序的对方字节变成int的字节数组
         * @param value 转换的数值
         * @param dataType 数值类型
         * @return
         */
        private static byte[] int2Bytes(int value, int dataType)
        {
            // Keeps the low dataType bytes of value, most significant first, by shifting byte i
            // right by 8*(dataType-i-1). For value 300 and dataType 2 that gives 300>>8 = 1 and
            // (byte)300 = 0x2C, so the result is 01 2C.
            byte[] result = new byte[dataType];
            for (int i = 0; i < dataType; ++i)
            {
                result[i] = (byte)(value >> (8 * (dataType - i - 1)));
            }
            return result;
        }

        /***
         * 书转换，short占2位
         * @param value 转换的数值
         * @param dataType 数值类型
         * @return
         */
        private static byte[] short2Bytes(short value, int dataType)
        {
            byte[] result = new byte[dataType];
            for (int i = 0; i < dataType; ++i)
            {
                result[i] = (byte)(value >> (8 * (dataType - i - 1)));
            }
            return result;
        }

        /***
         * 数据转换,long是8位，这里是在java程序的对方字节变成long的字节数组
         * @param value 转换的数值
         * @param dataType 数值类型
         * @return
         */
        private static byte[] long2Bytes(long value, int dataType)
        {
            // With dataType 8 every byte of the long is kept, and the first one holds bits 56 to
            // 63.
            byte[] result = new byte[dataType];
            for (int i = 0; i < dataType; ++i)
            {
                result[i] = (byte)(value >> (8 * (dataType - i - 1)));
            }
            return result;
        }

        /**
        * 在.net中都是高字节存放数据开始头，所以Java跟.net交互的字节数组需要交换下
        * @param buf
        * @return
        */
        public static byte[] convertBytes(byte[] buf)
        {
            // Returns a new reversed copy and leaves buf as it was, so 01 02 03 04 becomes 04 03
            // 02 01. An empty array gives an empty array, and a null one throws
            // NullReferenceException.
            byte[] reversed = new byte[buf.Length];

            for (int i = 0; i < buf.Length; i++)
            {
                reversed[i] = buf[buf.Length - i - 1];
            }

            return reversed;
        }
    }
}
