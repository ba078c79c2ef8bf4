namespace TraceBoard.Models.CloudProxy
{
	// Token: 0x0200007D RID: 125
	public interface IJsonRequestData
	{
		// Token: 0x1700015E RID: 350
		// (set) Token: 0x0600023A RID: 570
		CloudRequestCommandType rpid { set; get; }

		// Token: 0x0600023B RID: 571
		string GetResult(string url);
	}
}
