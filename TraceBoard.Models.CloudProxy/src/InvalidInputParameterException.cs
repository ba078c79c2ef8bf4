/*
 * Defines an exception that only passes a message to Exception.
 */
namespace TraceBoard.Models.CloudProxy
{
    using System;

    public class InvalidInputParameterException : Exception
    {
        public InvalidInputParameterException(string message):base(message)
        {
        }
    }
}
