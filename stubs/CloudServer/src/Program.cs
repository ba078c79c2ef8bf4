/*
 * Stand-in for the school platform's cloud server (the "learning centre" that TraceBoard.Models.CloudProxy's
 * CloudProxyActivity and TraceCloudProxy talk to). Not the platform's code: a plain server
 * written from the client's calls.
 *
 *   mono CloudServer.exe [--http 7072] [--tcp 7777] [--data <folder with cloud.json>]
 */
using System;
using System.IO;
using System.Threading;

namespace Stubs.Cloud
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int httpPort = 7072, tcpPort = 7777;
            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": httpPort = int.Parse(args[i + 1]); break;
                    case "--tcp": tcpPort = int.Parse(args[i + 1]); break;
                    case "--data": dataDir = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: CloudServer.exe [--http port] [--tcp port] [--data folder]");
                        return 2;
                }
            }

            var server = new CloudServer(dataDir, httpPort, tcpPort);
            server.Start();
            Console.WriteLine("cloud stand-in: http://127.0.0.1:{0}/  upload tcp 127.0.0.1:{1}  data {2}", httpPort, tcpPort, Path.GetFullPath(dataDir));
            new ManualResetEvent(false).WaitOne();
            return 0;
        }
    }
}
