/*
 * Values are stored as short and start at one, so Common is two and zero matches no member.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	public enum ProbeType : short
	{
		Self = 1,
		Common
	}
}
