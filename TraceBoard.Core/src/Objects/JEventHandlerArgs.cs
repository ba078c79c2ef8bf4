/*
 * Event payload classes: server and connection references for server events, the connection being
 * torn down, message text with connection details for the logging events, and a captured bitmap
 * frame.
 */
using System;
using TraceBoard.Core.Service;
using System.Drawing;

namespace TraceBoard.Core.Objects
{
    public class ServerEventArgs : EventArgs
    {
        public TcpServer Server { get; set; }
        public JClient Context { get; set; }
    }

    public class ServerConnectionEventArgs : EventArgs
    {
        public ServerConnectionEventArgs(JClient client)
        {
            Connection = client;
        }
        public JClient Connection { get; set; }
    }

    public class ServerMessageEventArgs : EventArgs
    {
        public bool IsSucceeded { get; set; }
        public string IpAddress { get; set; }
        public long ConnectionId { get; set; }
        public string Message { get; set; }
    }

    public class DesktopCaptureEventArgs : EventArgs
    {
        public Bitmap FrameBitmap { get; set; }
    }
}
