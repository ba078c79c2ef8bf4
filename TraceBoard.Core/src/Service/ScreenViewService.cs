/*
 * The class server's screen-view service (JApplication.ViewService). A pad asked to share its
 * screen (the Lession controller's CutScreen) connects to this service's TCP port and sends its
 * screen as images, each framed like the class server's messages: 55 AA 55 AA, a little-endian
 * int32 length, then the image's bytes (JPEG or PNG). The screen-mirror page registers the pad's
 * address (Registry); the first image from that address shows the page (ShowPage), every image
 * updates it (UpdatePage), and the pad's disconnection closes it (ClosePage). Remove forgets the
 * address and ends its connection. The port is the appSettings value "screenViewPort", 10002 by
 * default (0 takes a free one, see Port).
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TraceBoard.Core.Interfaces;

namespace TraceBoard.Core.Service
{
    public class ScreenViewService : ServiceBase, IScreenViewService
    {
        private const int DefaultPort = 10002;

        private readonly object _sync = new object();
        private readonly Dictionary<string, IScreenViewPage> _pages = new Dictionary<string, IScreenViewPage>();
        private readonly HashSet<string> _shown = new HashSet<string>();
        private readonly List<BoardViewClient> _clients = new List<BoardViewClient>();
        private TcpListener _listener;

        public ScreenViewService()
            : base(ServiceTypes.ScreenView)
        {
        }

        /// <summary>
        /// The port listened on, once started.
        /// </summary>
        public int Port { get; private set; }

        public override void Start()
        {
            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["screenViewPort"], out port))
            {
                port = DefaultPort;
            }
            _listener = new TcpListener(IPAddress.Any, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "ScreenViewService" }.Start();
        }

        public override void Stop()
        {
            if (_listener != null)
            {
                _listener.Stop();
                _listener = null;
            }
            lock (_sync)
            {
                _clients.ForEach(c => c.Close());
                _clients.Clear();
                _pages.Clear();
                _shown.Clear();
            }
        }

        public void Registry(string ip, IScreenViewPage page)
        {
            lock (_sync)
            {
                _pages[ip] = page;
                _shown.Remove(ip);
            }
        }

        public void Remove(string ip)
        {
            lock (_sync)
            {
                _pages.Remove(ip);
                _shown.Remove(ip);
                foreach (BoardViewClient client in _clients.FindAll(c => c.IpAddress == ip))
                {
                    client.Close();
                }
            }
        }

        private void Accept()
        {
            TcpListener listener = _listener;
            while (listener != null)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var client = new BoardViewClient(tcp);
                client.OnDataReceivedCompleted += Client_OnDataReceivedCompleted;
                client.OnDisconnected += Client_OnDisconnected;
                lock (_sync)
                {
                    _clients.Add(client);
                }
                client.Start();
            }
        }

        private void Client_OnDataReceivedCompleted(object sender, BoardViewDataEventArgs e)
        {
            IScreenViewPage page;
            bool first;
            lock (_sync)
            {
                if (!_pages.TryGetValue(e.IpAddress, out page))
                {
                    e.Image.Dispose();
                    return;
                }
                first = _shown.Add(e.IpAddress);
            }
            if (first)
            {
                page.ShowPage(e.IpAddress);
            }
            page.UpdatePage(e.Image);
        }

        private void Client_OnDisconnected(object sender, BoardViewIpAddressEventArgs e)
        {
            IScreenViewPage page;
            lock (_sync)
            {
                _clients.Remove((BoardViewClient)sender);
                // Another connection of the same pad keeps its page.
                if (_clients.Exists(c => c.IpAddress == e.IpAddress) || !_pages.TryGetValue(e.IpAddress, out page))
                {
                    return;
                }
                _pages.Remove(e.IpAddress);
                _shown.Remove(e.IpAddress);
            }
            page.ClosePage();
        }
    }

    /// <summary>
    /// One pad's screen connection: reads its framed images until it ends.
    /// </summary>
    public class BoardViewClient : IBoardViewClient
    {
        private static readonly byte[] Header = { 0x55, 0xAA, 0x55, 0xAA };

        private readonly TcpClient _tcp;

        public BoardViewClient(TcpClient tcp)
        {
            _tcp = tcp;
            IpAddress = ((IPEndPoint)tcp.Client.RemoteEndPoint).Address.ToString();
        }

        public event EventHandler<BoardViewDataEventArgs> OnDataReceivedCompleted;
        public event EventHandler<BoardViewIpAddressEventArgs> OnDisconnected;

        public string IpAddress { get; private set; }

        public void Start()
        {
            new Thread(Receive) { IsBackground = true, Name = "BoardViewClient " + IpAddress }.Start();
        }

        public void Close()
        {
            _tcp.Close();
        }

        private void Receive()
        {
            try
            {
                var reader = new BinaryReader(_tcp.GetStream());
                while (true)
                {
                    byte[] header = reader.ReadBytes(Header.Length);
                    if (header.Length < Header.Length) break;
                    for (int i = 0; i < Header.Length; i++)
                    {
                        if (header[i] != Header[i]) throw new InvalidDataException("Not a screen image frame.");
                    }
                    int length = reader.ReadInt32();
                    byte[] data = reader.ReadBytes(length);
                    if (data.Length < length) break;
                    Image image;
                    using (var stream = new MemoryStream(data))
                    using (Image decoded = Image.FromStream(stream))
                    {
                        image = new Bitmap(decoded);
                    }
                    if (OnDataReceivedCompleted != null)
                    {
                        OnDataReceivedCompleted(this, new BoardViewDataEventArgs { IpAddress = IpAddress, Image = image });
                    }
                }
            }
            catch (Exception exception)
            {
                if (!(exception is IOException || exception is ObjectDisposedException) && JApplication.Current != null)
                {
                    JApplication.Current.Logger.Error(exception.ToString());
                }
            }
            _tcp.Close();
            if (OnDisconnected != null)
            {
                OnDisconnected(this, new BoardViewIpAddressEventArgs { IpAddress = IpAddress });
            }
        }
    }
}
