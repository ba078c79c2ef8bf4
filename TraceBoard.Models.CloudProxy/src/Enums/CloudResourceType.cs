namespace TraceBoard.Models.CloudProxy.Enums
{
	/// <summary>
	/// 服务器资源类型
	/// </summary>
	// Token: 0x02000086 RID: 134
	public enum CloudResourceType
	{
		// Token: 0x040002B0 RID: 688
		Teacher_Lession = 1,
		// Token: 0x040002B2 RID: 690
		Teacher_Guidance,
		// Token: 0x040002B4 RID: 692
		Teacher_Probe,
		// Token: 0x040002B6 RID: 694
		Teacher_Testing,
		// Token: 0x040002B8 RID: 696
		Teacher_Homework,
		// Token: 0x040002BA RID: 698
		Teacher_Resource,
		// Token: 0x040002BC RID: 700
		Teacher_LessionConfig,
		// Token: 0x040002BE RID: 702
		Teacher_ExaminationPager,
		// Token: 0x040002C0 RID: 704
		Teacher_PreviousGuidance = 10,
		// Token: 0x040002C2 RID: 706
		Teacher_TBP,
		// Token: 0x040002C4 RID: 708
		Student_TimelyTest = 99,
		// Token: 0x040002C6 RID: 710
		Student_PreviousGuidance,
		// Token: 0x040002C8 RID: 712
		Student_Probe,
		// Token: 0x040002CA RID: 714
		Student_Testing,
		// Token: 0x040002CC RID: 716
		Student_PreviousHomework,
		// Token: 0x040002CE RID: 718
		Student_Guidance,
		// Token: 0x040002D0 RID: 720
		Student_CurrentHomework,
		// Token: 0x040002D2 RID: 722
		Student_LessionNote,
		// Token: 0x040002D4 RID: 724
		Student_ActivityResult
	}
}
