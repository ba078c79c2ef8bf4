namespace TraceBoard.Models.CloudProxy.Objects
{
	// Token: 0x02000081 RID: 129
	public enum CloudUploadMethod : short
	{
		// Token: 0x04000231 RID: 561
		CreateNew,
		// Token: 0x04000233 RID: 563
		Resume,
		// Token: 0x04000235 RID: 565
		Override
	}
}
