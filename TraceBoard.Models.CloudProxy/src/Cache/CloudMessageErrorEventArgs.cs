/*
 * Carries the failure text and CloudErrorCode of a cached message to the pool. Both values are set
 * in the constructor and stay writable.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Cache
{
    [Serializable]
    public class CloudMessageErrorEventArgs : EventArgs
    {
        public CloudMessageErrorEventArgs(string message, CloudErrorCode errorCode)
        {
            Message = message;
            ErrorCode = errorCode;
        }
        public string Message { get; set; }
        public CloudErrorCode ErrorCode { get; set; }
    }
}
