/*
 * Represents a system-level failure with an ApplicationErrorCode and a message, passing both, and
 * an optional cause, unchanged to CoreExceptionBase.
 */
using System;

namespace TraceBoard.Core.Exceptions
{
    public class CoreSystemException : CoreExceptionBase
    {
        public CoreSystemException(ApplicationErrorCode error, string message, Exception innerException)
            : base(error, message, innerException)
        {

        }
        /// <summary>
        /// Use this overload when there is no underlying exception to chain.
        /// </summary>
        public CoreSystemException(ApplicationErrorCode error, string message)
            : base(error, message)
        { 
        }
    }
}
