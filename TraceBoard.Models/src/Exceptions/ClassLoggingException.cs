/*
 * Business exception for class logging failures, with code 2000 and a required inner exception.
 */
using System;


namespace TraceBoard.Models.Exceptions
{
    public class ClassLoggingException : TraceBoard.Core.Exceptions.BusinessException
    {
        public ClassLoggingException(string message, Exception innerException) : base(2000, message, innerException) { }
    }
}
