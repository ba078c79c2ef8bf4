/*
 * Module contracts initialise with a JApplication and controller contracts with a
 * ControllerContext, and both are disposable; handler contracts process a JRequest.
 */
namespace TraceBoard.Core.Interfaces
{
    public interface IJModule
    {
        void Init(JApplication application);
        void Dispose();
    }

    public interface IJController
    {
        void Init(JController.ControllerContext context);
        void Dispose();
    }

    public interface IJHandler
    {
        void ProcessRequest(JRequest request);
    }
}
