/*
 * VBA project component kinds. The values are neither contiguous nor in declaration order;
 * vbext_ct_Document is 100 and vbext_ct_ActiveXDesigner is 11.
 */
namespace Microsoft.Vbe.Interop
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("be39f3d5-1b13-11d0-887f-00a0c90f2744")]
	public enum vbext_ComponentType
	{
		vbext_ct_StdModule = 1,
		vbext_ct_ClassModule = 2,
		vbext_ct_Document = 100,
		vbext_ct_ActiveXDesigner = 11,
		vbext_ct_MSForm = 3
	}
}
