namespace TraceBoard.Models.CloudProxy.Objects
{
	/// <summary>
	/// 用户类型
	/// </summary>
	// Token: 0x02000086 RID: 134
	public enum UserType
	{
		// Token: 0x040002A2 RID: 674
		Student,
		// Token: 0x040002A4 RID: 676
		Teacher,
		// Token: 0x040002A6 RID: 678
		StudentParent,
		// Token: 0x040002A8 RID: 680
		WelneZo
	}
}
