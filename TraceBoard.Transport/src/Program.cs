using System;
using System.Configuration;
using System.Threading;

using TraceBoard.File;
using System.ServiceModel.Web;
using System.ServiceModel;


namespace TraceBoard.Transport
{
    class Program
    {
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            WebServiceHost _host = new WebServiceHost(typeof(FileUpload),
              new Uri[] { new Uri(string.Format("http://localhost:{0}/file/", ConfigurationManager.AppSettings["port"])) });

            _host.Open();
            // Started hidden, standard input is closed and Read returns -1 at once: the host then
            // stays open until the process is ended.
            if (Console.Read() < 0)
                Thread.Sleep(Timeout.Infinite);
            _host.Close();
        }
    }
}
