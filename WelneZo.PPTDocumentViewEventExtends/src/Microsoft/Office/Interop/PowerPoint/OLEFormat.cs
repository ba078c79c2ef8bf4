/*
 * Exposes an embedded object's automation object, returned as IDispatch and typed dynamic, so its
 * members resolve at run time.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport, Guid("91493488-5a91-11cf-8700-00aa0060263b")]
	public interface OLEFormat
	{
		[DispId(0x7d4)]
		dynamic Object { [DispId(0x7d4)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
	}
}
