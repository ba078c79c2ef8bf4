using System;
using System.Threading.Tasks;
using System.Threading;
using TraceBoard.Core.JProtocal;
using Newtonsoft.Json.Linq;

namespace FenmeNo.TraceClassWatcher
{
    internal class ServiceWatcher
    {
        /// <summary>
        /// 服务ID
        /// </summary>
        const string rsid = "YOUR_SERVICE_ID";
        /// <summary>
        /// 定时间隔
        /// </summary>
        const int interval = 60 * 1000;

        JRequestMessage ping = new JRequestMessage()
        {
            rmsgid = 0,
            rkey = "watcher",
            rpid = 1,
            rpver = "1.0",
            rsid = rsid,
            rparams = new { }
        };

        /// <summary>
        /// 停止任务控制
        /// </summary>
        CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// 检测任务
        /// </summary>
        Task watcherTask;

        TraceclassClient client = new TraceclassClient("127.0.0.1", 10001);

        /// <summary>
        /// 响应时间
        /// </summary>
        int responseTimeInMillionSeconds = 0;

        public void Start()
        {
            client.OnResponse += client_OnResponse;
            watcherTask = new Task(WatchProc, cts.Token);
            watcherTask.Start();
        }

        void client_OnResponse(object sender, ResponseArgs e)
        {
            if (e.Status == Status.OK)
            {
                JObject reply = JObject.Parse(e.Data);
                if ((int)reply["pret"] == 1)
                {
                    Interlocked.Exchange(ref responseTimeInMillionSeconds, 0);
                }
                else
                {
                    Interlocked.Add(ref responseTimeInMillionSeconds, interval);
                }
            }
            else
            {
                Interlocked.Add(ref responseTimeInMillionSeconds, interval);
            }

            Console.WriteLine(e);
        }

        public void Close()
        {
            cts.Cancel();
        }

        void WatchProc(object state)
        {
            CancellationToken ct = (CancellationToken)state;

            while (true)
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                client.SendRequest(ping);

                //response timeout
                if (responseTimeInMillionSeconds > 3 * interval)
                {
                    Console.WriteLine("reboot service");
                    Common.RebootService();
                }

                Thread.Sleep(interval);
            }
        }
    }
}
