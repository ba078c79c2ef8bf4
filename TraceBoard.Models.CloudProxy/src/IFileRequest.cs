/*
 * A disposable file request that sends request data or uploads a stream.
 */
using System;
using System.IO;

namespace TraceBoard.Models.CloudProxy
{
	public interface IFileRequest : IDisposable
	{
		FileUploadRequestReturn SendRequest(IFileRequestData request);

		FileStreamUploadReturn Upload(Stream stream);
	}
}
