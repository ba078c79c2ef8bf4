/*
 * Callback signature for the slide-show previous-step application event; the window arrives
 * marshalled as a COM interface.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
   [
      TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_SlideShowOnPreviousEventHandler")
   ]
   public delegate void EApplication_SlideShowOnPreviousEventHandler([In] [MarshalAs(UnmanagedType.Interface)] SlideShowWindow Wn);
}
