/*
 * Two screen positions: NearLeft is 0 and NearRight is 1.
 */
namespace TraceBoard.Models.Activities
{
    public enum ScreenPosition
    {
        NearLeft = 0,
        NearRight = 1
    }
}
