/*
 * Delegate taking a connection id, a response id and a value.
 */
namespace TraceBoard.Core
{
    public delegate void WriteToDelegate(int connectionId,int responseId, object value);
}
