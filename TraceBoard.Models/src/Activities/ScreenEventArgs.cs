/*
 * Event data for screen changes: the old and new screen index, plus an object id.
 */
using System;

namespace TraceBoard.Models.Activities
{
    public class ScreenEventArgs : EventArgs
    {
        public int OldScreenIndex { get; set; }
        public int NewScreenIndex { get; set; }

        public String ObjectId { get; set; }

    }
}
