using System.Linq;

namespace TraceBoard.Models.Data
{
    /// <summary>
    /// request from client-to-server is up, from server-to-client is down
    /// </summary>
    public class MessageDirection
    {
        public const int Up = 0;
        public const int Down = 1;
    }
}
