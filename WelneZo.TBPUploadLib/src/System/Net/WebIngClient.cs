/*
 * A small HTTP client that builds an HttpWebRequest from settable properties (method, content
 * type, headers, referer, proxy), writes a POST body if one is given, and reads the whole response
 * into memory. DownloadString decodes the bytes from DownloadData with Encoding. DownloadData
 * returns null when the response read yields no usable data. Properties must be set before a
 * download call, and an instance keeps them between calls. IsBusy always returns false and
 * ResponseHeaders always returns null.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.Specialized;
using System.Threading;
 
 
 
 
 
namespace System.Net
{
    class WebIngClient
    {
        #region __Property
        private Encoding __encoding = Encoding.UTF8;
        /// <summary>
        /// Used only to decode the response in DownloadString; PostData is sent as raw bytes and is
        /// never encoded with it.
        /// </summary>
        internal Encoding Encoding
        {
            get { return __encoding; }
            set { __encoding = value; }
        }
        private String _method = "GET";
        private WebHeaderCollection __headers = null;
        internal WebHeaderCollection Headers
        {
            get { return __headers; }
            set { __headers = value; }
        }
        internal Boolean IsBusy
        {
            get {
                return false;
            }
        }
        internal String Method
        {
            get { return _method; }
            set {
                if (String.IsNullOrEmpty(value)) {
                    _method = "GET";
                }
                else {
                    // Normalizes the value, so " post " becomes "POST" and matches the exact
                    // comparison in DownloadData; null or empty resets the method to GET.
                    _method = value.Trim().ToUpper();
                }
            }
        }
        private IWebProxy __proxy = null;
        internal IWebProxy Proxy  {
            get { return __proxy; }
            set { __proxy = value; }
        }
        private NameValueCollection __queryString = null;
        internal NameValueCollection QueryString {
            get { return __queryString; }
            set { __queryString = value; }
        }
        private Byte[] __postData = null;
        /// <summary>
        /// The body is sent only when Method is "POST"; for any other method it is ignored.
        /// </summary>
        internal Byte[] PostData {
            get { return __postData; }
            set { __postData = value; }
        }
        private String __requestContentType = null;
        /// <summary>
        /// Applied before the headers are copied, so a "Content-Type" entry in Headers overrides
        /// it.
        /// </summary>
        internal String RequestContentType {
            get { return __requestContentType; }
            set { __requestContentType = value; }
        }
        internal WebHeaderCollection ResponseHeaders
        {
            get { return null; }
        }
        private String __referer = null;
        internal String Referer {
            get { return __referer; }
            set { __referer = value; }
        }
        #endregion
        internal WebIngClient()
        {
            Method = "GET";
            Encoding = Encoding.UTF8;
            // Headers starts as an empty collection, so GetHttpWebRequest can read its Count
            // without a null check.
            Headers = new WebHeaderCollection();
        }
        internal String DownloadString(String address)
        {
            String result = null;
            Byte[] b = DownloadData(address);
            if (b != null) {
                // When DownloadData returns null, this returns null rather than an empty string.
                result = Encoding.GetString(b);
            }
            return result;
        }
        internal Byte[] DownloadData(String address)
        {
            Byte[] result = null;
            HttpWebRequest req = GetHttpWebRequest(address);
            if (Method == "POST")
            {
                if (PostData != null && PostData.Length > 0) {
                    using (BinaryWriter bw = new BinaryWriter(req.GetRequestStream())) {
                        bw.Write(PostData);
                        bw.Flush();
                    }
                }
                else {
                    // A POST with no data sends an explicit zero Content-Length instead of leaving
                    // the length unset.
                    req.ContentLength = 0;
                }
            }
            // GetResponse throws WebException for error status codes, and nothing here catches it,
            // so the exception reaches the caller.
            using (HttpWebResponse wr = (HttpWebResponse)req.GetResponse()) {
                Stream sr = wr.GetResponseStream();
                // Every single read may wait up to 15 seconds; a timeout throws inside
                // ReadWebStream and is caught there.
                sr.ReadTimeout = 15 * 1000;
                using (MemoryStream ms = new MemoryStream()) {
                    // ContentLength is -1 when the server sends no length, and ReadWebStream then
                    // reads until the stream runs dry.
                    Boolean isOK = ReadWebStream(sr, ms, wr.ContentLength);
                    if (isOK) {
                        result = ms.ToArray();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获取http请求request对象..
        /// </summary>
        /// <param name="webUrl">url字符串.</param>
        /// <returns>返回HttpWebRequest对象.</returns>
        private HttpWebRequest GetHttpWebRequest(String webUrl)
        {
            HttpWebRequest result = (HttpWebRequest)WebRequest.Create(webUrl);
            if (!String.IsNullOrEmpty(RequestContentType)) {
                result.ContentType = RequestContentType;
            }
            if (Headers != null && Headers.Count > 0) {
                foreach (String k in Headers.Keys) {
                    // These four headers are restricted and cannot go through Headers.Add, so they
                    // are mapped to properties; keys are compared exactly, so only these spellings
                    // are mapped.
                    switch (k)
                    {
                        case "Accept":
                            result.Accept = Headers[k];
                            break;
                        case "Content-Type":
                            result.ContentType = Headers[k];
                            break;
                        case "User-Agent":
                            result.UserAgent = Headers[k];
                            break;
                        case "Referer":
                            result.Referer = Headers[k];
                            break;
                        default:
                            result.Headers.Add(k, Headers[k]);
                            break;
                    }
                }
            }
            // A Referer property that is set overrides any "Referer" header copied above.
            if (!String.IsNullOrEmpty(Referer)) {
                result.Referer = Referer;
            }
            result.Method = Method;
            // A null Proxy makes the request bypass every proxy instead of using the system
            // default.
            result.Proxy = Proxy;
            return result;
        }
        /// <summary>
        /// 读取网络比特流.
        /// </summary>
        /// <param name="webStream"></param>
        /// <param name="writeStream"></param>
        /// <returns></returns>
        private Boolean ReadWebStream(Stream webStream, Stream writeStream, long readLength = 0)
        {
            Boolean isAlwaysSuccess = false;
            int hasReadLength = 0;
            int readNothingTimes = 0;
            do
            {
                int rc = -1;
                byte[] buffer = new byte[4096];
                try
                {
                    // Read returns 0 at the end of the stream, so rc is still -1 only when Read
                    // threw.
                    rc = webStream.Read(buffer, 0, buffer.Length);
                }
                catch
                {
                }
                if (rc > 0)//正常读取
                {
                    writeStream.Write(buffer, 0, rc);
                    isAlwaysSuccess = true;
                    hasReadLength += rc;
                    readNothingTimes = 0;
                    // With a known length, reading stops once that many bytes have arrived,
                    // without waiting for the stream to end.
                    if (readLength > 0 && hasReadLength >= readLength) {
                        break;
                    }
                }
                else if (rc == 0)//没有读到数据
                {
                    // Breaks on the 27th consecutive empty read, after 26 sleeps of 35 ms (about
                    // 0.9 s); any successful read resets the count.
                    if (readNothingTimes++ > 25)
                        break;
                    Thread.Sleep(35);
                }
                else //流读取完毕(-1).
                {
                    // A failed read discards the success flag even after earlier data, so partial
                    // content makes DownloadData return null.
                    isAlwaysSuccess = false;
                    break;
                }
            } while (true);
            return isAlwaysSuccess;
        }
    }
}
