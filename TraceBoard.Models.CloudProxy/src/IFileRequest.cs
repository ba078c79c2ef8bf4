using System;
using System.IO;

namespace TraceBoard.Models.CloudProxy
{
	// Token: 0x02000082 RID: 130
	public interface IFileRequest : IDisposable
	{
		// Token: 0x06000269 RID: 617
		FileUploadRequestReturn SendRequest(IFileRequestData request);

		// Token: 0x0600026A RID: 618
		FileStreamUploadReturn Upload(Stream stream);
	}
}
