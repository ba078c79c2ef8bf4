/*
 * Marker contract for a statistics service; it adds nothing to IServiceActivity.
 */
namespace TraceBoard.Models.Activities
{
    public interface IStatisticsServiceActivity:IServiceActivity
    {
    }
}
