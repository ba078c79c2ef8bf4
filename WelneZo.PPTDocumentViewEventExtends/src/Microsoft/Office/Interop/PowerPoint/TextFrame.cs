/*
 * Text container of a shape. Its TextRange property is the path to the shape's text string.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("91493484-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface TextFrame
	{
		[DispId(0x7d4)]
		TextRange TextRange { [DispId(0x7d4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
