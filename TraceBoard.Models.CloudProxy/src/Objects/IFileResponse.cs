/*
 * A disposable response that can be unzipped into a directory or saved.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
	public interface IFileResponse : IDisposable
	{
		string Unzip(string targetDir);

		void SaveJsonAs(string fileNamePath);

		void SaveFileAs(string filePath);
	}
}
