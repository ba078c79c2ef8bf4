/*
 * Exception for cloud proxy failures, optionally tagged with a CloudErrorCode.
 */
using System;

namespace TraceBoard.Models.CloudProxy
{
    public class CloudProxyException : Exception
    {
        /// <summary>
        /// ErrorCode stays at its default 0, which is EmptyJsonReturn.
        /// </summary>
        public CloudProxyException(string errorMesasge) :
            base(errorMesasge)
        { }

        public CloudProxyException(string errorMesasge,CloudErrorCode errorCode) :
            base(errorMesasge)
        {
            this.ErrorCode = errorCode;
        }

        public CloudErrorCode ErrorCode { get; set; }
    }
}
