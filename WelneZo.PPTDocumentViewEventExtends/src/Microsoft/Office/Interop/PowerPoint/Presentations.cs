/*
 * Collection of open presentations that can be counted, enumerated, or asked to open a file.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using Microsoft.Office.Core;
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;

	[Guid("91493462-5a91-11cf-8700-00aa0060263b"), DefaultMember("Item"), ComImport]
	public interface Presentations : Collection, System.Collections.IEnumerable
	{
		/// <summary>
		/// Omitted arguments take the defaults written here at the call site. For example,
		/// Open(path) sends ReadOnly and Untitled as msoFalse and WithWindow as msoTrue.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x7d5)]
		Presentation Open([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] MsoTriState ReadOnly = MsoTriState.msoFalse, [In] MsoTriState Untitled = MsoTriState.msoFalse, [In] MsoTriState WithWindow = MsoTriState.msoTrue);

		[DispId(11)]
		int Count { [DispId(11)] get; }
	}
}
