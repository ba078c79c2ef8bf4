/*
 * Selects how a loading progress indicator is drawn: Line or Circle.
 */
namespace RalreRio
{
   public enum LoadingProgressStyle
   {
      Line,
      Circle
   }
}
