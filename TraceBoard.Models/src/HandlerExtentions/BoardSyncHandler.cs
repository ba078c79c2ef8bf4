using System;
using System.Linq;
using System.Collections.Generic;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;

namespace TraceBoard.Models.HandlerExtentions
{
    /// <summary>
    /// mark current connection to receive connections from server
    /// </summary>
    public class BoardSyncHandler : IJHandler
    {
        private static List<long> connections = new List<long>();
        /// <summary>
        /// mark current connection to receive connections from server
        /// </summary>
        public void ProcessRequest(JRequest request)
        {
            if (!connections.Contains(request.ConnectionId))
            {
                connections.Add(request.ConnectionId);
            }
        }
    }
}
