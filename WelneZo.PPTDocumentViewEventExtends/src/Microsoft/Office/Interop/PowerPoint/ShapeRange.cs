/*
 * Enumerable group of shapes, as returned by Shape.Ungroup, with a Count.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Reflection;
	using System.Runtime;
	using System.Runtime.InteropServices;

	[DefaultMember("Item"), Guid("9149347a-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface ShapeRange : System.Collections.IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard new-enum member. The custom marshaler wraps the COM
		/// IEnumVARIANT as an IEnumerator, which is what lets foreach walk the range.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		System.Collections.IEnumerator GetEnumerator();

		[DispId(9)]
		int Count { [DispId(9)] get; }
	}
}
