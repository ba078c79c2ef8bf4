/*
 * User activity contract that exposes only a settable host form.
 */
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Activities
{
    public interface IUserActivity
    {
        IHostForm Host { get; set; }

     
    }
}
