/*
 * Event data that passes a received JRequestMessage to event handlers; the constructor stores it
 * in Message.
 */
using System;
using TraceBoard.Core.JProtocal;

namespace TraceBoard.Core
{
    public class JEventArgs : EventArgs
    {
        public JRequestMessage Message
        {
            get;
            set;
        }

        public JEventArgs(JRequestMessage message)
        {
            this.Message = message;
        }
    }
}
