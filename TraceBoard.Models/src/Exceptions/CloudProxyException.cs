/*
 * Business exception for cloud proxy failures. Its overloads all use code 5000, except the one
 * that adds the integer cloud error code to it.
 */
using System;

namespace TraceBoard.Models.Exceptions
{
    public class CloudProxyException : TraceBoard.Core.Exceptions.BusinessException
    {
        /// <summary>
        /// Set only by the overloads that take a CloudErrorCode; otherwise it keeps its default
        /// value.
        /// </summary>
        public CloudErrorCode CloudErrorCode { get; set; }
        public CloudProxyException(string message, Exception innerException) : base(5000, message, innerException) { }
        public CloudProxyException(string message) : base(5000, message) { }
        /// <summary>
        /// The integer code is added to 5000, so 12 gives 5012. The CloudErrorCode property is not
        /// set by this overload.
        /// </summary>
        public CloudProxyException(int cloudErrorCode,string message):base(5000+cloudErrorCode,message){}
        public CloudProxyException(string message, CloudErrorCode cloudErrorType) : base(5000, message) { this.CloudErrorCode = cloudErrorType; }

        public CloudProxyException(string message, Exception innerException,CloudErrorCode cloudErrorType) : base(5000, message, innerException) { this.CloudErrorCode = cloudErrorType; }
    }
}
