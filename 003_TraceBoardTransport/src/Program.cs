using System;

using TraceBoard.File;
using System.ServiceModel.Web;
using System.ServiceModel;


namespace TraceBoard.Transport
{
    class Program
    {
        static void Main(string[] args)
        {
            WebServiceHost _host = new WebServiceHost(typeof(FileUpload),
              new Uri[] { new Uri(string.Format("http://localhost:{0}/file/", 10004)) });

            _host.Open();
            Console.Read();
            _host.Close();
        }
    }
}
