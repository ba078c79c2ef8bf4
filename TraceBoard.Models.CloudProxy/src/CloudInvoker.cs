using System;
using System.IO;
using System.Net;
using System.Text;

namespace TraceBoard.Models.CloudProxy
{
    /// <summary>
    /// 一次 HTTP 调用：有请求内容时 POST，否则 GET
    /// </summary>
    public class CloudInvoker
    {
        private readonly HttpWebRequest _webRequest;

        private readonly string _contentType;

        /// <param name="url">地址</param>
        /// <param name="contentType">POST 时请求内容的类型</param>
        public CloudInvoker(string url, string contentType)
        {
            _webRequest = (HttpWebRequest)WebRequest.Create(url);
            _webRequest.Method = "GET";
            _contentType = contentType;
            _webRequest.Timeout = 30000;
            _webRequest.Proxy = null;
        }

        /// <summary>
        /// POST 请求内容（UTF-8），appendData 不为空时接在其后
        /// </summary>
        public void SendRequest(string request, string appendData)
        {
            try
            {
                _webRequest.Method = "POST";
                _webRequest.ContentType = _contentType;
                byte[] body = Encoding.UTF8.GetBytes(request + appendData);
                using (Stream stream = _webRequest.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            catch (Exception ex)
            {
                throw new CloudProxyException(ex.Message, ex, CloudErrorCode.ConnectionError);
            }
        }

        /// <summary>
        /// 读取应答内容
        /// </summary>
        public string GetResponse()
        {
            try
            {
                using (WebResponse response = _webRequest.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw new CloudProxyException(ex.Message, ex, CloudErrorCode.ConnectionError);
            }
        }
    }
}
