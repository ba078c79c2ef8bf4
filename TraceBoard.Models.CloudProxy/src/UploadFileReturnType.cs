namespace TraceBoard.Models.CloudProxy
{
	// Token: 0x0200007E RID: 126
	public enum UploadFileReturnType
	{
		// Token: 0x0400020D RID: 525
		ErrorJson = 90000,
		// Token: 0x0400020F RID: 527
		ErrorSID,
		// Token: 0x04000211 RID: 529
		ParamError,
		// Token: 0x04000213 RID: 531
		FileAlreadyExists,
		// Token: 0x04000215 RID: 533
		SystemError,
		// Token: 0x04000217 RID: 535
		ValidationSucceed = 90005,
		// Token: 0x04000219 RID: 537
		UploadSucceed = 90006
	}
}
