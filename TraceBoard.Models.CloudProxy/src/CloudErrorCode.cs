/*
 * Lists the failure codes that cloud calls report, with explicit numbers except where the member
 * before fixes the value.
 */
using System;

namespace TraceBoard.Models.CloudProxy
{
	[Serializable]
	public enum CloudErrorCode
	{
		Unknown,
		ConnectionError = 1,
		InvalidRequestError = 2,
		/// <summary>
		/// Takes the value 3 implicitly, following InvalidRequestError = 2, just as Unknown takes
		/// 0.
		/// </summary>
		HeaderCloudValidationError,
		UploadCloudExecutingError = 4,
		FailureResult = 5,
		EmptyJsonReturn = 6,
		SocketError = 7,
		IOError = 8,
		ParameterError = -1,
		/// <summary>
		/// 网络不通（连不上云端）：消息等网络恢复后重发
		/// </summary>
		NetworkUnavaliable = 9,
		/// <summary>
		/// HTTP 请求没有送达云端：消息等网络恢复后重发
		/// </summary>
		HttpRetryFailed = 10
	}
}
