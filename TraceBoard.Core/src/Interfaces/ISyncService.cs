/*
 * Service that raises OnStarted and sends a Bitmap to an IP address.
 */
using System;
using System.Drawing;

namespace TraceBoard.Core.Interfaces
{
    public interface ISyncService
    {
        event EventHandler OnStarted;

        void SendTo(string ip, Bitmap bitmap);
    }
}
