/*
 * View activity for previews, with a settable PreviewType and an event raised on exit.
 */
using System;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Activities
{
    public interface IPreviewActivity:IViewActivity
    {
        PreviewType  PreviewType { get; set; }

        event EventHandler PreviewedExit;
    }
}
