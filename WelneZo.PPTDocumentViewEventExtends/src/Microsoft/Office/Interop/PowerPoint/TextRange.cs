/*
 * Text of a shape's text frame. Text carries DispId 0, the COM default member, and is read and
 * written as a BSTR.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Reflection;
	using System.Runtime;
	using System.Runtime.InteropServices;

	[DefaultMember("Text"), Guid("9149348f-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface TextRange : Collection, System.Collections.IEnumerable
	{
		[DispId(0)]
		string Text { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: MarshalAs(UnmanagedType.BStr), In] set; }
	}
}
