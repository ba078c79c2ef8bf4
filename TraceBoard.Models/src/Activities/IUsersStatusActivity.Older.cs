/*
 * Marker contract for a user status service; it adds nothing to IServiceActivity.
 */
namespace TraceBoard.Models.Activities
{
    public interface IUsersStatusActivity: IServiceActivity
    {
    }
}
