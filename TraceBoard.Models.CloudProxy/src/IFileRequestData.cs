using System.IO;

namespace TraceBoard.Models.CloudProxy
{
	// Token: 0x02000083 RID: 131
	public interface IFileRequestData
	{
		// Token: 0x0600026B RID: 619
		byte[] RequestHeader();

		// Token: 0x0600026C RID: 620
		Stream GetStream();
	}
}
