/*
 * Business exception for invalid request input, always raised with code 6000.
 */
namespace TraceBoard.Models.Exceptions
{
    public class InvalidInputParameterException : TraceBoard.Core.Exceptions.BusinessException
    {
        public InvalidInputParameterException(string message) : base(6000, message) { }
    }
}
