/*
 * Thrown when request input fails checks before anything is sent.
 */
using System;

namespace TraceBoard.Models.CloudProxy
{
    public class InvalidInputParameterException : Exception
    {
        public InvalidInputParameterException(string message) :
            base(message)
        { }
    }
}
