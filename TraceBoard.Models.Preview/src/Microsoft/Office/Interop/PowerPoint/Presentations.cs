/*
 * Embedded COM view of the presentations collection: only Count, dispatch ID 11, is declared, and
 * Item is its default member.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
   [
      DefaultMember("Item"),
      TypeIdentifier,
      Guid("91493462-5A91-11CF-8700-00AA0060263B")
   ]
   [ComImport]
   public interface Presentations : Collection, System.Collections.IEnumerable
   {
      int Count
      {
         [DispId(11)]
         get;
      }
   }
}
