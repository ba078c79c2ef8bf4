namespace TraceBoard.Models.CloudProxy.Cache
{
	/// <summary>
	/// 缓存消息类型
	/// </summary>
	public enum CachedMessageType
	{
		FileUpload,
		JsonUpdate
	}
}
