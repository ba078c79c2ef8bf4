using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
	// Token: 0x02000080 RID: 128
	public interface IFileResponse : IDisposable
	{
		// Token: 0x06000274 RID: 628
		string Unzip(string targetDir);

		// Token: 0x06000275 RID: 629
		void SaveJsonAs(string fileNamePath);

		// Token: 0x06000276 RID: 630
		void SaveFileAs(string filePath);
	}
}
