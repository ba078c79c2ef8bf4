/*
 * Callback signature for the slide-show next-build application event; the window arrives
 * marshalled as a COM interface.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
   [
      TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.EApplication_SlideShowNextBuildEventHandler")
   ]
   public delegate void EApplication_SlideShowNextBuildEventHandler([In] [MarshalAs(UnmanagedType.Interface)] SlideShowWindow Wn);
}
