using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace TraceBoard.Tests
{
    /// <summary>
    /// A port of 127.0.0.1 that is free now: several developers run the tests at once on this machine.
    /// No port is handed out twice in one run (the system may offer a port it just freed again).
    /// </summary>
    internal static class TcpPort
    {
        private static readonly HashSet<int> Given = new HashSet<int>();

        public static int Free()
        {
            lock (Given)
            {
                while (true)
                {
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    if (Given.Add(port))
                        return port;
                }
            }
        }
    }
}
