/*
 * Event data that names an object by its id and its screen index.
 */
using System;

namespace TraceBoard.Models.Activities
{
    public class ObjectEventArgs : EventArgs
    {
        public int ScreenIndex { get; set; }

        public string ObjectId { get; set; }
    }
}
