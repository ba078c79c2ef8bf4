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

    public class BoardViewDataEventArgs : EventArgs
    {
    }

    public class BoardViewIpAddressEventArgs : EventArgs
    {
    }
}
