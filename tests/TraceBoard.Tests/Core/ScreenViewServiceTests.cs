using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core.Service;
using Xunit;

namespace TraceBoard.Tests.Core
{
    /// <summary>
    /// The screen-view service hands a pad's framed screen images to the page registered for the
    /// pad's address, and closes it when the pad disconnects.
    /// </summary>
    public class ScreenViewServiceTests : IDisposable
    {
        private readonly ScreenViewService service = new ScreenViewService();
        private readonly RecordingPage page = new RecordingPage();

        public ScreenViewServiceTests()
        {
            AppSettings.Set("screenViewPort", "0");
            service.Start();
        }

        public void Dispose()
        {
            service.Stop();
        }

        internal static void SendImage(NetworkStream stream, int width, int height)
        {
            byte[] image;
            using (var bitmap = new Bitmap(width, height))
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                image = memory.ToArray();
            }
            var writer = new BinaryWriter(stream);
            writer.Write(new byte[] { 0x55, 0xAA, 0x55, 0xAA });
            writer.Write(image.Length);
            writer.Write(image);
            writer.Flush();
        }

        [Fact]
        public void ImagesOfTheRegisteredPadShowUpdateAndCloseItsPage()
        {
            service.Registry("127.0.0.1", page);
            using (var pad = new TcpClient("127.0.0.1", service.Port))
            {
                SendImage(pad.GetStream(), 64, 48);
                SendImage(pad.GetStream(), 32, 24);
                Assert.True(page.Wait(() => page.Sizes.Count == 2));
            }
            Assert.True(page.Wait(() => page.Closed));
            Assert.Equal(new[] { "127.0.0.1" }, page.Shown);
            Assert.Equal(new[] { new Size(64, 48), new Size(32, 24) }, page.Sizes);
        }

        [Fact]
        public void ImagesOfAnUnregisteredOrRemovedPadAreDropped()
        {
            service.Registry("127.0.0.1", page);
            service.Remove("127.0.0.1");
            using (var pad = new TcpClient("127.0.0.1", service.Port))
            {
                SendImage(pad.GetStream(), 64, 48);
                Thread.Sleep(500);
            }
            Assert.Empty(page.Shown);
            Assert.Empty(page.Sizes);
        }

        private class RecordingPage : IScreenViewPage
        {
            public readonly List<string> Shown = new List<string>();
            public readonly List<Size> Sizes = new List<Size>();
            public volatile bool Closed;

            public void ShowPage(string ip)
            {
                lock (this) Shown.Add(ip);
            }

            public void UpdatePage(Image image)
            {
                lock (this) Sizes.Add(image.Size);
            }

            public void ClosePage()
            {
                Closed = true;
            }

            public bool Wait(Func<bool> condition)
            {
                for (int i = 0; i < 100 && !condition(); i++)
                {
                    Thread.Sleep(50);
                }
                return condition();
            }
        }
    }
}
