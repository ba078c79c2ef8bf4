namespace TraceBoard.Models.CloudProxy.Enums
{
	// Token: 0x02000084 RID: 132
	public enum FileUploadType
	{
		// Token: 0x04000276 RID: 630
		TeacherLessionPackage = 1,
		// Token: 0x04000278 RID: 632
		TeacherLessionGuidance,
		// Token: 0x0400027A RID: 634
		TeacherLessionDiscuss,
		// Token: 0x0400027C RID: 636
		TeacherLessionTesting,
		// Token: 0x0400027E RID: 638
		TeacherLessionHomework,
		// Token: 0x04000280 RID: 640
		TeacherLessionFileResource,
		// Token: 0x04000282 RID: 642
		TeacherEducationDesignConfig,
		// Token: 0x04000284 RID: 644
		TeacherExamination,
		// Token: 0x04000286 RID: 646
		StudentLessionNote,
		// Token: 0x04000288 RID: 648
		StudentLessionGuidance = 100,
		// Token: 0x0400028A RID: 650
		StudentLessionDiscuss,
		// Token: 0x0400028C RID: 652
		StudentLessionTesting,
		// Token: 0x0400028E RID: 654
		StudentLessionHomework
	}
}
