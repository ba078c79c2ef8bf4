/*
 * Upload result codes from ErrorJson at 90000 through UploadSucceed at 90006.
 */
namespace TraceBoard.Models.CloudProxy
{
	public enum UploadFileReturnType
	{
		ErrorJson = 90000,
		ErrorSID,
		ParamError,
		FileAlreadyExists,
		SystemError,
		ValidationSucceed = 90005,
		UploadSucceed = 90006
	}
}
