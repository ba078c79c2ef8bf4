namespace TraceBoard.Models.CloudProxy.Enums
{
	// Token: 0x02000083 RID: 131
	public enum ResourceTypeForTeacherPrivateResourceNew
	{
		// Token: 0x0400026E RID: 622
		CourseWare = 1,
		// Token: 0x04000270 RID: 624
		NextGuide,
		// Token: 0x04000272 RID: 626
		Research,
		// Token: 0x04000274 RID: 628
		CurrWork,
		// Token: 0x0400027A RID: 634
		CurrTask,
		// Token: 0x0400027C RID: 636
		Activity = 9
	}
}
