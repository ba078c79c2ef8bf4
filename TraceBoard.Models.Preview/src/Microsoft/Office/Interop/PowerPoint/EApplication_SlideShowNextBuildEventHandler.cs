/*
 * Callback signature for the slide-show next-build application event; the window arrives
 * marshalled as a COM interface.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
   public delegate void EApplication_SlideShowNextBuildEventHandler([In] [MarshalAs(UnmanagedType.Interface)] SlideShowWindow Wn);
}
