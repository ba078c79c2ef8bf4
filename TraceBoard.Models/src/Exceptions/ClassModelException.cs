/*
 * Business exception for class model errors, with code 3000, built with or without an inner
 * exception.
 */
using System;

namespace TraceBoard.Models.Exceptions
{
    public class ClassModelException : TraceBoard.Core.Exceptions.BusinessException
    {
        public ClassModelException(string message, Exception innerException) : base(3000, message, innerException) { }
        public ClassModelException(string message) : base(3000, message) { }
    }
}
