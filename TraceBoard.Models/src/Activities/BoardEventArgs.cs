/*
 * Event data for board events: an integer action code fixed at construction, plus a settable page
 * number.
 */
using System;

namespace TraceBoard.Models.Activities
{
    public class BoardEventArgs : EventArgs
    {
        public int Action { get; set; }
        public BoardEventArgs(int action)
        {
            Action = action; 
        }

        public int pageNum { get; set; }
    }
}
