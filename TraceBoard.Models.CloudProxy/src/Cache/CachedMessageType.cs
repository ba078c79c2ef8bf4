namespace TraceBoard.Models.CloudProxy.Cache
{
	/// <summary>
	/// 缓存消息类型
	/// </summary>
	// Token: 0x0200007F RID: 127
	public enum CachedMessageType
	{
		// Token: 0x0400021F RID: 543
		FileUpload,
		// Token: 0x04000221 RID: 545
		JsonUpdate
	}
}
