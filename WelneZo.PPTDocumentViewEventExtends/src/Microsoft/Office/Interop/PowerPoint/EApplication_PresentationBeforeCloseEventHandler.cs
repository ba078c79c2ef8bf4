/*
 * Signature for a before-close handler. Cancel is ref with [In, Out], so a value the handler sets
 * is passed back to the caller.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System.Runtime.InteropServices;

	public delegate void EApplication_PresentationBeforeCloseEventHandler([In, MarshalAs(UnmanagedType.Interface)] Presentation Pres, [In, Out] ref bool Cancel);
}
