/*
 * Delegate type for handlers that receive only the sender object.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
	public delegate void ObjectMsgHandel(object sender);
}
