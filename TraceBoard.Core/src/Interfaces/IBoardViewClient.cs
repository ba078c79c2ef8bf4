/*
 * Contract for a board view client that raises data-received and disconnected events and can be
 * closed.
 */
using System;

namespace TraceBoard.Core.Interfaces
{
    public interface IBoardViewClient
    {
        event EventHandler<BoardViewDataEventArgs> OnDataReceivedCompleted;
        event EventHandler<BoardViewIpAddressEventArgs> OnDisconnected;

        void Close();
    }
}
