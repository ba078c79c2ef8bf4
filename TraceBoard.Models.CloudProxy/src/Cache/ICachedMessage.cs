namespace TraceBoard.Models.CloudProxy.Cache
{
	// Token: 0x02000080 RID: 128
	public interface ICachedMessage : TraceBoard.Models.Objects.Cloud.ICachedMessage
	{
		// Token: 0x17000165 RID: 357
		// (get) Token: 0x06000248 RID: 584
		CachedMessageType MessageType { get; }

		// Token: 0x17000166 RID: 358
		// (get) Token: 0x06000249 RID: 585
		string Id { get; }

		// Token: 0x0600024A RID: 586
		void Execute();

		/// <summary>
		/// 所属课堂的云端ID（消息池载入消息时填入）
		/// </summary>
		string LessionID { get; set; }
	}
}
