using System;

namespace TraceBoard.Models.Activities
{
    public class EventProgressDataArg : EventArgs
    {
        public int Total { get; set; }

        public int Completed { get; set; }

        public int Failed { get; set; }

        public int Blocked { get; set; }
    }
}
