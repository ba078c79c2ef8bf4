namespace TraceBoard.Models.CloudProxy.Enums
{
	// Token: 0x02000088 RID: 136
	public enum QuestionType
	{
		// Token: 0x040002E3 RID: 739
		All,
		// Token: 0x040002E5 RID: 741
		OneChoiseOnly = 10,
		// Token: 0x040002E7 RID: 743
		MultipleChoise = 20,
		// Token: 0x040002E9 RID: 745
		Decision = 30,
		// Token: 0x040002EB RID: 747
		BlankFilling = 40,
		// Token: 0x040002ED RID: 749
		Subjective = 90
	}
}
