using System;

namespace TraceBoard.Models.CloudProxy
{
	// Token: 0x02000079 RID: 121
	[Serializable]
	public enum CloudErrorCode
	{
		// Token: 0x0400018F RID: 399
		Unknown,
		// Token: 0x04000191 RID: 401
		ConnectionError = 1,
		// Token: 0x04000193 RID: 403
		InvalidRequestError = 2,
		// Token: 0x04000195 RID: 405
		HeaderCloudValidationError,
		// Token: 0x04000197 RID: 407
		UploadCloudExecutingError = 4,
		// Token: 0x04000199 RID: 409
		FailureResult = 5,
		// Token: 0x0400019B RID: 411
		EmptyJsonReturn = 6,
		// Token: 0x0400019D RID: 413
		SocketError = 7,
		// Token: 0x0400019F RID: 415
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
