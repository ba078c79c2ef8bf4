/*
 * Name–value tag store on a shape. Add writes a pair, Name reads a tag name by position, and the
 * default indexer reads a value by name.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;

	[Guid("914934b9-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface Tags : Collection, System.Collections.IEnumerable
	{
		[DispId(0x7d3)]
		void Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string Value);
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(0x7d7)]
		string Name([In] int Index);

		[DispId(11)]
		int Count { [DispId(11)] get; }

		[DispId(0)]
		string this[[In, MarshalAs(UnmanagedType.BStr)] string Name] { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
	}
}
