/*
 * Opens a TCP connection to a file server when constructed and uses that single socket for both
 * operations. SendRequest writes a header from the request object, then reads back a status code
 * and three strings. Upload streams a caller's data in fixed-size blocks, then reads back a status
 * code and a message. Socket, IO and other failures from either call are rethrown as
 * CloudProxyException with a matching error code, and Dispose closes the shared socket.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Com.WY.Net.Sockets;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// File文件传输请求类
    /// </summary>
    public class FileRequest : IDisposable, IFileRequest
    {
        #region Private Fields

        /// <summary>
        /// Socket私有对象
        /// </summary>
        private SocketClient _Socket;

        /// <summary>
        /// 服务器Ip
        /// </summary>
        private string _Ip;

        /// <summary>
        /// 端口
        /// </summary>
        private int _Port;

        /// <summary>
        /// 数据块大小
        /// </summary>
        private int _BlockSize;

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="serverIp"></param>
        /// <param name="port"></param>
        public FileRequest(string serverIp, int port)
        {
            _Ip = string.Empty;
            // Upload chunk size in bytes (100 KiB), used both for the buffer length and for each
            // read.
            _BlockSize = 102400;
            _Port = port;
            _Ip = serverIp;
            try
            {
                // The connection is made here, so a failed connect surfaces from the constructor
                // as CloudProxyException with ConnectionError.
                _Socket = new SocketClient(serverIp, port);
            }
            catch (Exception e)
            {
                throw new CloudProxyException("连接到文件服务器失败!", e, CloudErrorCode.ConnectionError);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 获取私有属性
        /// </summary>
        /// <returns></returns>
        public SocketClient GetSocket()
        {
            return _Socket;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public FileUploadRequestReturn SendRequest(IFileRequestData request)
        {
            var returnData = new FileUploadRequestReturn();
            var socket = GetSocket();
            try
            {
                //headerbyte
                byte[] requestHeader = request.RequestHeader();
                socket.Write(requestHeader, 0, requestHeader.Length);
                // Flushing pushes the header out before the blocking reads below wait for the
                // server's reply.
                socket.Flush();
                // The reads must follow the reply layout exactly, an int status then three UTF
                // strings, or every later field is misread.
                returnData.ReturnType = (UploadFileReturnType) socket.ReadInt();
                returnData.FileName = socket.ReadUTF();
                returnData.FileExtensionName = socket.ReadUTF();
                returnData.FileDescription = socket.ReadUTF();
                return returnData;
            }
            catch (SocketException ex)
            {
                // SocketException does not derive from IOException, so it needs its own catch to
                // get the SocketError code.
                throw new CloudProxyException(ex.Message, CloudErrorCode.SocketError);
            }
            catch (IOException ex)
            {
                throw new CloudProxyException(ex.Message, CloudErrorCode.IOError);
            }
            catch (Exception ex)
            {
                // Anything not caught above, such as an invalid cast or a null header, is reported
                // with the Unknown code.
                throw new CloudProxyException(ex.Message, CloudErrorCode.Unknown);
            }
        }

        /// <summary>
        /// 二进制流上传
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public FileStreamUploadReturn Upload(Stream stream)
        {
            var socket = GetSocket();
            try
            {
                var data = new byte[_BlockSize];
                // Length must be available up front, so the stream has to support it (seekable) or
                // this throws and is wrapped as an error.
                long total = stream.Length;
                // Disposing the BinaryReader also closes the caller's stream once the upload has
                // been sent.
                using (var br = new BinaryReader(stream))
                {
                    int length = 0;
                    do
                    {
                        // The loop stops on a zero read or once total bytes are sent; for 250000
                        // bytes it sends 102400, 102400, then 45200.
                        int count = br.Read(data, 0, _BlockSize);
                        if (count <= 0)
                        {
                            break;
                        }
                        socket.Write(data, 0, count);
                        length += count;
                    } while (length < total);
                }

                // Flushing before reading the reply makes sure the last partial block has actually
                // been sent.
                socket.Flush();

                var responseData = new FileStreamUploadReturn
                {
                    ReturnType = (UploadFileReturnType) socket.ReadInt(),
                    Message = socket.ReadUTF()
                };
                return responseData;
            }
            catch (SocketException ex)
            {
                throw new CloudProxyException(ex.Message, CloudErrorCode.SocketError);
            }
            catch (IOException ex)
            {
                throw new CloudProxyException(ex.Message, CloudErrorCode.IOError);
            }
            catch (Exception ex)
            {
                throw new CloudProxyException(ex.Message, CloudErrorCode.Unknown);
            }
        }

        #endregion

        #region 实现接口方法

        /// <summary>
        /// 实现IDisposable接口的Dispose方法
        /// </summary>
        public void Dispose()
        {
            // Closes the socket shared by SendRequest and Upload; neither can be used after this.
            _Socket.Close();
        }

        #endregion
    }
}
