using System;
using TraceBoard.Core.Service;

namespace TraceBoard.Core
{
    public class JClientCreatedEventArgs : EventArgs
    {
        public JClientCreatedEventArgs(JClient client)
        {
            this.Client = client;
        }

        public JClient Client { get; private set; }
    }

    public class StatusEventArgs : EventArgs
    {
        public NetworkStatus Status { get; set; }
    }

    public class ClientLevelEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One screen image a pad sent, with the pad's address.
    /// </summary>
    public class BoardViewDataEventArgs : EventArgs
    {
        public string IpAddress { get; set; }

        public System.Drawing.Image Image { get; set; }
    }

    /// <summary>
    /// The address of a pad whose screen connection ended.
    /// </summary>
    public class BoardViewIpAddressEventArgs : EventArgs
    {
        public string IpAddress { get; set; }
    }
}
