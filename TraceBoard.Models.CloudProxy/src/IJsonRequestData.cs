/*
 * Holds a command value, rpid, and yields a result string for a URL.
 */
namespace TraceBoard.Models.CloudProxy
{
	public interface IJsonRequestData
	{
		CloudRequestCommandType rpid { set; get; }

		string GetResult(string url);
	}
}
