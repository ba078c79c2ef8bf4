/*
 * Contract for running an action and returning its ActionResult.
 */
namespace TraceBoard.Core.JController
{
    public interface IActionInvoker
    {
        ActionResult Execute();
    }
}
