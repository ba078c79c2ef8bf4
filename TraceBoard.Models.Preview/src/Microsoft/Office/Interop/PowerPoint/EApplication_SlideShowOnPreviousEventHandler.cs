/*
 * Callback signature for the slide-show previous-step application event; the window arrives
 * marshalled as a COM interface.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
   public delegate void EApplication_SlideShowOnPreviousEventHandler([In] [MarshalAs(UnmanagedType.Interface)] SlideShowWindow Wn);
}
