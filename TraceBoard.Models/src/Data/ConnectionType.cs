/*
 * String tags for the three kinds of client connection.
 */
namespace TraceBoard.Models.Data
{
    public class ConnectionType
    {
        public const string WelneZo = "welnezo";
        public const string Android = "android";
        public const string Window = "window";
    }
}
