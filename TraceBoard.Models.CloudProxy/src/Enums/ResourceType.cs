namespace TraceBoard.Models.CloudProxy.Enums
{
	// Token: 0x02000085 RID: 133
	public enum ResourceType
	{
		// Token: 0x0400028F RID: 655
		BoardApplicationLession = 1,
		// Token: 0x04000291 RID: 657
		SpecialBoardLession,
		// Token: 0x04000293 RID: 659
		EducationDesign,
		// Token: 0x04000295 RID: 661
		Examination,
		// Token: 0x04000297 RID: 663
		Video,
		// Token: 0x04000299 RID: 665
		Picture,
		// Token: 0x0400029B RID: 667
		Audio,
		// Token: 0x0400029D RID: 669
		All = 0,
		// Token: 0x0400029F RID: 671
		Documents = 8,
		// Token: 0x040002A1 RID: 673
		Question,
		// Token: 0x040002A3 RID: 675
		NextGuide,
		// Token: 0x040002A5 RID: 677
		Research,
		// Token: 0x040002A7 RID: 679
		CurrTask,
		// Token: 0x040002A9 RID: 681
		CurrWork,
		// Token: 0x040002AB RID: 683
		CourseWare,
		// Token: 0x040002AD RID: 685
		TestQuestions,
		// Token: 0x040002AF RID: 687
		TeacherPrivateResShare
	}
}
