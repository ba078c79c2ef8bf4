/*
 * Cloud proxy service contract that adds only two events to IServiceActivity: transfer progress
 * and file transfer cancellation.
 */
using System;
using TraceBoard.Core;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Activities
{
    public interface ICloudProxyActivity : IServiceActivity
    {
        #region [event handlers]
        event ProgressEventHandler TransferProgressed;
        event EventHandler CancelFileTransferr;
        #endregion
    }
}
