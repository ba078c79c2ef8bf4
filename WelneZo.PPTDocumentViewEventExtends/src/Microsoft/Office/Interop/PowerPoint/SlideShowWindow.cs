/*
 * Running slide show window. Its View property leads to SlideShowView and from there to a shape's
 * Player.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("91493453-5a91-11cf-8700-00aa0060263b"), ComImport, TypeIdentifier]
	public interface SlideShowWindow
	{
		[DispId(0x7d3)]
		SlideShowView View { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x7d3)] get; }
	}
}
