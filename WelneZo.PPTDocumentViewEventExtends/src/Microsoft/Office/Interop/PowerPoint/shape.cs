/*
 * One slide shape and the routes from it to the rest of the model: text through TextFrame, actions
 * through ActionSettings, tags, the OLE object, media type, grouping and z-order.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using Microsoft.Office.Core;
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// For a ComImport interface, calls bind to vtable slots in declaration order, so reordering or
	/// inserting members changes which native method a call reaches.
	/// </summary>
	[Guid("91493479-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface Shape
	{
		/// <summary>
		/// Parent comes back as a late-bound IDispatch object, so the caller must cast it to a
		/// concrete type.
		/// </summary>
		[DispId(1)]
		object Parent { [DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x17)]
		ShapeRange Ungroup();
		[DispId(0x18)]
		void ZOrder([In] MsoZOrderCmd ZOrderCmd);

		[DispId(0x73)]
		string Name { [DispId(0x73)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x73)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(0x79)]
		TextFrame TextFrame { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x79)] get; }

		[DispId(0x7c)]
		MsoShapeType Type { [DispId(0x7c)] get; }

		MsoTriState Visible { get; [param: In] set; }

		AnimationSettings AnimationSettings { [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(0x7d3)]
		OLEFormat OLEFormat { [DispId(0x7d3)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(0x7d7)]
		ActionSettings ActionSettings { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x7d7)] get; }

		[DispId(0x7d8)]
		Tags Tags { [DispId(0x7d8)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(0x7da)]
		void Copy();
		[DispId(0x7dd)]
		PpMediaType MediaType { [DispId(0x7dd)] get; }

		[DispId(0x8b)]
		int Id { [DispId(0x8b)] get; }
	}
}
