/*
 * Track bar part states with explicit values; Disabled is 5, not 4.
 */
namespace Fusionbird.FusionToolkit.FusionTrackBar
{
   public enum TrackBarItemState
   {
      Normal = 1,
      Hot = 2,
      Active = 3,
      Disabled = 5,
   }
}
