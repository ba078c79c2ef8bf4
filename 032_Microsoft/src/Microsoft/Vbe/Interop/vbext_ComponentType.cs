namespace Microsoft.Vbe.Interop
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("be39f3d5-1b13-11d0-887f-00a0c90f2744")]
	[TypeIdentifier("0002e157-0000-0000-c000-000000000046", "Microsoft.Vbe.Interop.vbext_ComponentType")]
	public enum vbext_ComponentType
	{
		vbext_ct_StdModule = 1,
		vbext_ct_ClassModule = 2,
		vbext_ct_Document = 100,
		vbext_ct_ActiveXDesigner = 11,
		vbext_ct_MSForm = 3
	}
}
