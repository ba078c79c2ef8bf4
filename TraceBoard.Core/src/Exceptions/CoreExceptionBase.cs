using System;

namespace TraceBoard.Core.Exceptions
{
    /// <summary>
    /// Base of the framework's exceptions: the part of the application that failed and a message.
    /// </summary>
    public class CoreExceptionBase : Exception
    {
        public CoreExceptionBase(ApplicationErrorCode error, string message, Exception innerException)
            : base(message, innerException)
        {
            this.Error = error;
        }

        public CoreExceptionBase(ApplicationErrorCode error, string message)
            : base(message)
        {
            this.Error = error;
        }

        public ApplicationErrorCode Error { get; private set; }
    }
}
