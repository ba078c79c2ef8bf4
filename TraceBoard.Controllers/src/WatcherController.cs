/*
 * Counts Ping calls in a static counter shared by all instances, incremented atomically with
 * Interlocked, logs the running total at debug level, and always answers true.
 */
using TraceBoard.Core.JController;
using TraceBoard.Models;
using System.Threading;
namespace TraceBoard.Controllers
{
    public class WatcherController : ControllerBase
    {
        private static int watcherCount = 0;

        public ActionResult Ping()
        {
            Interlocked.Increment(ref watcherCount);
            Logger.Debug("WatcherController::Ping({0})", watcherCount);
            return new BooleanJsonResult(true);
        }
    }
}
