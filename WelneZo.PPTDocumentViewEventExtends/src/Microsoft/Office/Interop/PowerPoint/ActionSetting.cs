/*
 * COM view of one shape action setting, reached through ActionSettings by mouse activation. It
 * reads and writes the action kind, an MsoTriState animate flag, and a Run string passed as a
 * BSTR.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using Microsoft.Office.Core;
	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("9149348d-5a91-11cf-8700-00aa0060263b")]
	public interface ActionSetting
	{
		[DispId(0x7d3)]
		PpActionType Action { [DispId(0x7d3)] get; [DispId(0x7d3)] [param: In] set; }

		[DispId(0x7d5)]
		MsoTriState AnimateAction { [DispId(0x7d5)] get; [DispId(0x7d5)] [param: In] set; }

		[DispId(0x7d6)]
		string Run { [DispId(0x7d6)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x7d6)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
	}
}
