/*
 * Event data that carries the PreviewType of a preview event.
 */
using System;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Activities
{
    public class PreviewEventArgs : EventArgs
    {
        public PreviewType PreviewType { get; set; }
    }
}
