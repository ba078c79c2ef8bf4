/*
 * Part of the WebDev.WebServer40 stand-in: lives in the site's application domain, takes requests
 * from an HttpListener on 127.0.0.1 and hands each one to ASP.NET (HttpRuntime.ProcessRequest).
 */
using System;
using System.Net;
using System.Threading;
using System.Web;

namespace WebDev.WebServer40
{
    public class SiteHost : MarshalByRefObject
    {
        private HttpListener listener;

        public void Start(int port, string virtualPath, string physicalPath)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context, virtualPath, physicalPath));
                        }
                        catch (Exception exception)
                        {
                            // One broken request must not end the server, nor a closed standard error.
                            try
                            {
                                Console.Error.WriteLine(exception);
                            }
                            catch (System.IO.IOException)
                            {
                            }
                        }
                    });
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Ping()
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
