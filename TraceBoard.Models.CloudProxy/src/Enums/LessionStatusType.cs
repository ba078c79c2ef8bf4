namespace TraceBoard.Models.CloudProxy.Enums
{
	// Token: 0x02000087 RID: 135
	public enum LessionStatusType
	{
		// Token: 0x040002D9 RID: 729
		NotStarted,
		// Token: 0x040002DB RID: 731
		InEvaluation,
		// Token: 0x040002DD RID: 733
		CompletedEvaluation,
		// Token: 0x040002DF RID: 735
		Completed,
		// Token: 0x040002E1 RID: 737
		InProcessing
	}
}
