/*
 * Business exception for preview errors, with code 4000, built with or without an inner exception.
 */
using System;

namespace TraceBoard.Models.Exceptions
{
    public class PreviewException:TraceBoard.Core.Exceptions.BusinessException
    {
        public PreviewException(string message, Exception innerException) : base(4000, message, innerException) { }
        public PreviewException(string message) : base(4000, message) { }
    }
}
