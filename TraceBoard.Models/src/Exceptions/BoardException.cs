/*
 * Business exception for board errors, always raised with code 1000.
 */
namespace TraceBoard.Models.Exceptions
{
    public class BoardException : TraceBoard.Core.Exceptions.BusinessException
    {
        public BoardException(string message) : base(1000, message) { }
    }
}
