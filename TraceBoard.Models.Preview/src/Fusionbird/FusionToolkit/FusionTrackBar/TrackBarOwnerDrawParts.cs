/*
 * Flag set naming track bar parts; Thumb|Channel combines to 6.
 */
using System;

namespace Fusionbird.FusionToolkit.FusionTrackBar
{
   [Flags]
   public enum TrackBarOwnerDrawParts
   {
      None = 0,
      Ticks = 1,
      Thumb = 2,
      Channel = 4,
   }
}
