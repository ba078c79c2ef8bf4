/*
 * Host-bound contract that logs a numbered action with its description and an IP string.
 */
namespace TraceBoard.Models.Activities
{
    public interface IClassLoggingActivity : IHost
    {
        void Log(int actionId, string description, string ip);
    }
}
