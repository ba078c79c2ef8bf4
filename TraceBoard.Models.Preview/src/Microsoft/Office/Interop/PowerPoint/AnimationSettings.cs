/*
 * Embedded COM interface exposing a slide animation's Animate switch as an MsoTriState; its getter
 * and setter both bind to dispatch ID 2013.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
   [
      CompilerGenerated,
      Guid("9149348B-5A91-11CF-8700-00AA0060263B")
   ]
   [ComImport]
   public interface AnimationSettings
   {
      Microsoft.Office.Core.MsoTriState Animate
      {
         [DispId(2013)]
         get;
         [param: In]
         [DispId(2013)]
         set;
      }
   }
}
