/*
 * Part of the WebDev.WebServer40 stand-in: one HTTP request from the HttpListener as ASP.NET sees
 * it (an HttpWorkerRequest). The request body is read whole before ASP.NET runs; the reply is
 * gathered and sent with its length when ASP.NET ends the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

namespace WebDev.WebServer40
{
    internal class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly string virtualPath;
        private readonly string physicalPath;
        private readonly byte[] body;
        private readonly MemoryStream reply = new MemoryStream();
        private bool ended;

        public ListenerWorkerRequest(HttpListenerContext context, string virtualPath, string physicalPath)
        {
            this.context = context;
            this.virtualPath = virtualPath;
            this.physicalPath = physicalPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? physicalPath : physicalPath + Path.DirectorySeparatorChar;
            using (MemoryStream input = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(input);
                body = input.ToArray();
            }
        }

        public override string GetUriPath() { return context.Request.Url.AbsolutePath; }
        public override string GetQueryString() { return context.Request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + context.Request.ProtocolVersion; }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return context.Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }
        public override string GetServerName() { return GetLocalAddress(); }
        public override string GetAppPath() { return virtualPath; }
        public override string GetAppPathTranslated() { return physicalPath; }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }
        public override string GetPathInfo() { return string.Empty; }

        public override string MapPath(string path)
        {
            string relative = path.StartsWith(virtualPath) ? path.Substring(virtualPath.Length) : path;
            return Path.Combine(physicalPath, relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            if (index == HeaderContentLength && body.Length > 0)
                return body.Length.ToString();
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name) { return context.Request.Headers[name]; }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> headers = new List<string[]>();
            foreach (string name in context.Request.Headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new[] { name, context.Request.Headers[name] });
            }
            return headers.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // The listener sets the length, chunking and connection headers itself.
            if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Connection", StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, "Keep-Alive", StringComparison.OrdinalIgnoreCase))
                return;
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                context.Response.ContentType = value;
            else
                context.Response.AppendHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            reply.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                byte[] buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(buffer, 0, buffer.Length);
                reply.Write(buffer, 0, read);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            throw new NotSupportedException();
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            if (ended)
                return;
            ended = true;
            try
            {
                // Each reply closes its connection (no keep-alive).
                context.Response.KeepAlive = false;
                context.Response.ContentLength64 = reply.Length;
                reply.Position = 0;
                reply.CopyTo(context.Response.OutputStream);
                context.Response.Close();
            }
            catch (Exception exception) when (exception is HttpListenerException || exception is ObjectDisposedException)
            {
                // The client went away.
            }
        }
    }
}
