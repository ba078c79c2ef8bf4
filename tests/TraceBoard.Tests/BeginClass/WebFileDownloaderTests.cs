using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using WelneZo.BeginClassLib;
using Xunit;

namespace TraceBoard.Tests.BeginClass
{
    public class WebFileDownloaderTests
    {
        /// <summary>
        /// A lesson package download that breaks off half way is taken up again where it stopped:
        /// the second request asks for the rest with a Range header and the file comes out whole.
        /// </summary>
        [Fact]
        public void BrokenDownload_ResumesFromWhereItStopped()
        {
            byte[] package = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            var ranges = new List<string>();
            int port;
            HttpListener listener = ServeBreakingOffOnce(package, ranges, out port);

            string savePath = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"), "lesson.tbp");
            try
            {
                var downloader = new WebFileDownloader("http://127.0.0.1:" + port + "/getfile.shtml?ftype=11&lessonid=lesson-1", savePath);
                downloader.Start();
                WaitWhileBusy(downloader);
                Assert.Equal(DownloadStatus.Abort, downloader.DownStatus);
                Assert.False(File.Exists(savePath));

                downloader.ReStart();
                WaitWhileBusy(downloader);
                Assert.Equal(DownloadStatus.Completed, downloader.DownStatus);
                Assert.Equal(package, File.ReadAllBytes(savePath));
                Assert.False(File.Exists(savePath + ".singdown.config"));
                lock (ranges)
                    Assert.True(ranges.Count == 2 && ranges[0] == null && ranges[1].StartsWith("bytes=") && ranges[1] != "bytes=0-", string.Join(",", ranges));
            }
            finally
            {
                listener.Close();
                Directory.Delete(Path.GetDirectoryName(savePath), true);
            }
        }

        /// <summary>
        /// A download whose first request the server refuses, before any size is known, starts
        /// afresh on ReStart and comes out whole.
        /// </summary>
        [Fact]
        public void RefusedFirstRequest_StartsAfreshOnReStart()
        {
            byte[] package = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            int port = TcpPort.Free();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    for (int request = 0; ; request++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        context.Response.StatusCode = request == 0 ? 503 : 200;
                        if (request > 0)
                            context.Response.OutputStream.Write(package, 0, package.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();

            string savePath = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"), "lesson.tbp");
            try
            {
                var downloader = new WebFileDownloader("http://127.0.0.1:" + port + "/getfile.shtml?ftype=11&lessonid=lesson-1", savePath);
                downloader.Start();
                WaitWhileBusy(downloader);
                Assert.False(File.Exists(savePath));

                downloader.ReStart();
                WaitWhileBusy(downloader);
                Assert.Equal(DownloadStatus.Completed, downloader.DownStatus);
                Assert.Equal(package, File.ReadAllBytes(savePath));
            }
            finally
            {
                listener.Close();
                Directory.Delete(Path.GetDirectoryName(savePath), true);
            }
        }

        /// <summary>
        /// A finished download that can't be moved to its save path (a file is in the way) is an
        /// error, not Completed; once the way is clear, ReStart places it without downloading again.
        /// </summary>
        [Fact]
        public void ADownloadThatCannotTakeItsPlace_IsAnError_AndIsPlacedOnReStart()
        {
            byte[] package = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            var ranges = new List<string>();
            int port;
            HttpListener listener = ServeBreakingOffOnce(package, ranges, out port);

            string savePath = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"), "lesson.tbp");
            Directory.CreateDirectory(Path.GetDirectoryName(savePath));
            File.WriteAllText(savePath, "in the way");
            try
            {
                var downloader = new WebFileDownloader("http://127.0.0.1:" + port + "/getfile.shtml?ftype=11&lessonid=lesson-1", savePath);
                downloader.Start();
                WaitWhileBusy(downloader);
                downloader.ReStart();
                WaitWhileBusy(downloader);
                Assert.Equal(DownloadStatus.Error, downloader.DownStatus);
                Assert.Equal("in the way", File.ReadAllText(savePath));

                File.Delete(savePath);
                downloader.ReStart();
                WaitWhileBusy(downloader);
                Assert.Equal(DownloadStatus.Completed, downloader.DownStatus);
                Assert.Equal(package, File.ReadAllBytes(savePath));
                lock (ranges)
                    Assert.Equal(2, ranges.Count);
            }
            finally
            {
                listener.Close();
                Directory.Delete(Path.GetDirectoryName(savePath), true);
            }
        }

        /// <summary>
        /// Stopping a download that is under way ends its progress notice thread too.
        /// </summary>
        [Fact]
        public void StoppingADownloadUnderWay_EndsItsNoticeThread()
        {
            int port = TcpPort.Free();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var release = new ManualResetEvent(false);
            new Thread(() =>
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.ContentLength64 = 2000;
                    context.Response.OutputStream.Write(new byte[1000], 0, 1000);
                    context.Response.OutputStream.Flush();
                    release.WaitOne();
                    context.Response.Abort();
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();

            string savePath = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"), "lesson.tbp");
            try
            {
                var downloader = new WebFileDownloader("http://127.0.0.1:" + port + "/getfile.shtml?ftype=11&lessonid=lesson-1", savePath);
                var received = new ManualResetEvent(false);
                downloader.DownloadProgressChanged += (sender, e) => { if (e.BytesReceived > 0) received.Set(); };
                downloader.Start();
                Assert.True(received.WaitOne(30000));
                var notices = (Thread)typeof(WebFileDownloader).GetField("threadChangeNotice", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(downloader);

                downloader.Stop();
                Assert.True(notices.Join(10000));
            }
            finally
            {
                release.Set();
                listener.Close();
                Directory.Delete(Path.GetDirectoryName(savePath), true);
            }
        }

        /// <summary>
        /// Serves package on a free port: a request without a Range header gets half of it before
        /// the connection is cut, one with a Range header the rest. Each request's Range header is
        /// added to ranges.
        /// </summary>
        internal static HttpListener ServeBreakingOffOnce(byte[] package, List<string> ranges, out int port)
        {
            port = TcpPort.Free();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string range = context.Request.Headers["Range"];
                        lock (ranges)
                            ranges.Add(range);
                        if (range == null)
                        {
                            context.Response.ContentLength64 = package.Length;
                            context.Response.OutputStream.Write(package, 0, package.Length / 2);
                            context.Response.OutputStream.Flush();
                            context.Response.Abort();
                        }
                        else
                        {
                            int from = int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                            context.Response.StatusCode = 206;
                            context.Response.ContentLength64 = package.Length - from;
                            context.Response.OutputStream.Write(package, from, package.Length - from);
                            context.Response.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void WaitWhileBusy(WebFileDownloader downloader)
        {
            Thread.Sleep(100);
            Assert.True(SpinWait.SpinUntil(() => downloader.DownStatus != DownloadStatus.Default
                && downloader.DownStatus != DownloadStatus.Analyzing
                && downloader.DownStatus != DownloadStatus.Downloading, 60000));
        }
    }
}
