/*
 * Carries a snapshot of the cache progress counters to ProgressCache handlers.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Cache
{
    public class EventProgressDataArg : EventArgs
    {
        public int Total { get; set; }
        public int Completed { get; set; }
        public int Failed { get; set; }
    }
}
