using System.Net;
using System.Net.Sockets;

namespace TraceBoard.Tests
{
    /// <summary>
    /// A port of 127.0.0.1 that is free now: several developers run the tests at once on this machine.
    /// </summary>
    internal static class TcpPort
    {
        public static int Free()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
