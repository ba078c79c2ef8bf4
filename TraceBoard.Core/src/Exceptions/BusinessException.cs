using System;

namespace TraceBoard.Core.Exceptions
{
    /// <summary>
    /// A failure of an action the client can be told about: the reply carries Code and the message
    /// as presp.pbserrcode and presp.pbserrmsg.
    /// </summary>
    public class BusinessException : CoreExceptionBase
    {
        public BusinessException(int code, string message, Exception innerException)
            : base(ApplicationErrorCode.Business, message, innerException)
        {
            this.Code = code;
        }

        public BusinessException(int code, string message)
            : base(ApplicationErrorCode.Business, message)
        {
            this.Code = code;
        }

        public int Code { get; private set; }
    }
}
