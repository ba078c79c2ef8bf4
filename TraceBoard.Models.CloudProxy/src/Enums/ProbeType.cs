namespace TraceBoard.Models.CloudProxy.Enums
{
	// Token: 0x02000089 RID: 137
	public enum ProbeType : short
	{
		// Token: 0x040002EC RID: 748
		Self = 1,
		// Token: 0x040002EE RID: 750
		Common
	}
}
