/*
 * Slide collection that can be counted, walked with foreach, or indexed to reach a single Slide.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[TypeIdentifier, Guid("91493469-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface Slides : Collection, System.Collections.IEnumerable
	{
		/// <summary>
		/// Uses the same new-enum pattern as ShapeRange: the marshaler turns IEnumVARIANT into
		/// IEnumerator.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] [DispId(-4)]
		System.Collections.IEnumerator GetEnumerator();

		[DispId(11)]
		int Count { [DispId(11)] get; }

		/// <summary>
		/// Index is marshaled as a VARIANT, so a boxed number or a string both pass through
		/// unchanged in type.
		/// </summary>
		[DispId(0)]
		Slide this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0)] get; }
	}
}
