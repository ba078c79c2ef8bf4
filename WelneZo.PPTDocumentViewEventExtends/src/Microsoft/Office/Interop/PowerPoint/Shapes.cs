/*
 * Declares a COM interop view of a shape collection so managed code can read its count and
 * enumerate it with foreach.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using Microsoft.Office.Core;
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ComImport with this Guid binds the interface to an existing COM interface rather than a
	/// managed implementation.
	/// </summary>
	[ComImport, DefaultMember("Item"), Guid("91493475-5a91-11cf-8700-00aa0060263b")]
	public interface Shapes : System.Collections.IEnumerable
	{
		[DispId(2)]
		int Count { [DispId(2)] get; }

		/// <summary>
		/// DispId -4 is the COM new-enum member; the custom marshaler wraps the returned
		/// IEnumVARIANT as an IEnumerator.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] [DispId(-4)]
		System.Collections.IEnumerator GetEnumerator();
	}
}
