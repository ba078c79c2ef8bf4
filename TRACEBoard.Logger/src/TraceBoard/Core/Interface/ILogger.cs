/*
 * Logging contract: each level takes a composite format string plus arguments, and Close ends
 * logging.
 */
namespace TraceBoard.Core.Interface
{
    public interface ILogger
    {
        void Debug(string message, params object[] args);
        void Info(string message, params object[] args);
        void Error(string message, params object[] args);
        void Warn(string message, params object[] args);
        void Close();
    }
}
