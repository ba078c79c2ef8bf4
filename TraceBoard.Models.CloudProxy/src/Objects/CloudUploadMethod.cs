/*
 * Upload modes stored as a short: CreateNew 0, Resume 1, Override 2.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
	public enum CloudUploadMethod : short
	{
		CreateNew,
		Resume,
		Override
	}
}
