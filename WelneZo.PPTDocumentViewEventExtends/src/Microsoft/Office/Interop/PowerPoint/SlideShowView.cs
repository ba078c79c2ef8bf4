/*
 * Slide show view that hands out a Player for a shape. ShapeId is boxed and marshaled as a
 * VARIANT.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("91493459-5a91-11cf-8700-00aa0060263b"), ComImport, TypeIdentifier]
	public interface SlideShowView
	{
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x7f0)]
		Player Player([In, MarshalAs(UnmanagedType.Struct)] object ShapeId);
	}
}
