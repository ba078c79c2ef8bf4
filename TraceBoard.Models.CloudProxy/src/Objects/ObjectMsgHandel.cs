namespace TraceBoard.Models.CloudProxy.Objects
{
	// Token: 0x0200007F RID: 127
	// (Invoke) Token: 0x06000254 RID: 596
	public delegate void ObjectMsgHandel(object sender);
}
