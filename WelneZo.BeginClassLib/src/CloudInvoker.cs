/*
 * Posts a UTF-8 string body over HttpWebRequest and reads the UTF-8 response text, bypassing any
 * proxy and using a shared timeout. An instance is used in order: construct, SendRequest, then
 * GetResponse, once each; TempRequestData does all three in one static call. Every failure in
 * sending or reading is rethrown as CloudProxyException with ConnectionError and the original as
 * inner exception.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WelneZo
{
    public class CloudInvoker
    {
        /// <summary>
        /// Timeout in milliseconds shared by all requests; a change affects only requests created
        /// afterwards.
        /// </summary>
        private static int requestTimeout = 30000;
        public static int RequestTimeout { //为设置缺省即 30 秒
            get {
                return requestTimeout;
            }
            set
            {
                // Zero or negative values are ignored and the previous timeout is kept.
                if (value > 0)
                {
                    requestTimeout = value;
                }
            }
        }

        /// <summary>
        /// Each instance wraps one request, since an HttpWebRequest cannot be sent twice.
        /// </summary>
        private HttpWebRequest _webRequest = null;

        public CloudInvoker(string url, string method = "POST")
        {
            _webRequest = (HttpWebRequest)WebRequest.Create(url);
            _webRequest.Method = method;
            _webRequest.Timeout = RequestTimeout;

            // A null proxy makes the request ignore system proxy settings.
            _webRequest.Proxy = null;
        }

        public void SendRequest(string request, string contentType = null)
        {
            try
            {
                // A null content type leaves the request's ContentType unset.
                if (contentType != null)
                {
                    _webRequest.ContentType = contentType;
                }

                // The body must be written before GetResponse is called; an empty string sends an
                // empty body.
                using (Stream stream = _webRequest.GetRequestStream())
                {
                    byte[] body = Encoding.UTF8.GetBytes(request);
                    stream.Write(body, 0, body.Length);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new CloudProxyException("cloudproxy_message_001", ex, CloudErrorCode.ConnectionError);
            }
        }

        public string GetResponse()
        {
            string result = String.Empty;
            try
            {
                // GetResponse throws WebException on error status codes, so those also surface as
                // CloudProxyException, with the status only on the inner exception.
                HttpWebResponse response = (HttpWebResponse)_webRequest.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                    {
                        result = sr.ReadToEnd();
                        sr.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CloudProxyException("cloudproxy_message_001", ex, CloudErrorCode.ConnectionError);
            }
            return result;
        }

        /// <summary>
        /// Unlike the instance path, it defaults to a JSON content type, and each call creates its
        /// own request.
        /// </summary>
        public static string TempRequestData(string url, string requestStr = "",
            string contentType = "application/json", string method = "POST") {
            HttpWebRequest _webRequest = (HttpWebRequest)WebRequest.Create(url);
            _webRequest.Method = method;
            _webRequest.Timeout = RequestTimeout;

            _webRequest.Proxy = null;          
            try
            {
                if (contentType != null)
                {
                    _webRequest.ContentType = contentType;
                }

                using (Stream stream = _webRequest.GetRequestStream())
                {
                    byte[] body = Encoding.UTF8.GetBytes(requestStr);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                throw new CloudProxyException("cloudproxy_message_001", ex, CloudErrorCode.ConnectionError);
            }

            string result = string.Empty;
            try
            {
                HttpWebResponse response = (HttpWebResponse)_webRequest.GetResponse();
                using (Stream stream = response.GetResponseStream())
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    result = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                throw new CloudProxyException("cloudproxy_message_001", ex, CloudErrorCode.ConnectionError);
            }
            return result;
        }
    }
}
