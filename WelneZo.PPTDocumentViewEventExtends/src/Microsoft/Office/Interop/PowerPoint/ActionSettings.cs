/*
 * Collection of action settings keyed by PpMouseActivation.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;

	[Guid("9149348c-5a91-11cf-8700-00aa0060263b"), ComImport]
	public interface ActionSettings : Collection, System.Collections.IEnumerable
	{
		/// <summary>
		/// DispId 0 is the COM default member, so Index picks the click setting or the mouse-over
		/// setting.
		/// </summary>
		[DispId(0)]
		ActionSetting this[[In] PpMouseActivation Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
