/*
 * Supplies the header bytes of a request and its content stream.
 */
using System.IO;

namespace TraceBoard.Models.CloudProxy
{
	public interface IFileRequestData
	{
		byte[] RequestHeader();

		Stream GetStream();
	}
}
