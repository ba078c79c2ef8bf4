using TraceBoard.Core.Interface;
using TraceBoard.Core.Interfaces;

namespace TraceBoard.Core.JController
{
    /// <summary>
    /// One request to one action: the controller created for it, the action's name, and the request
    /// context the controller reads its request and response from.
    /// </summary>
    public class ControllerContext
    {
        public ControllerContext(JContext context, IJController controller, string actionName)
        {
            this.Context = context;
            this.Controller = controller;
            this.ActionName = actionName;
        }

        public JContext Context { get; private set; }

        public IJController Controller { get; private set; }

        public string ActionName { get; private set; }

        public JRequest Request
        {
            get { return this.Context.Request; }
        }

        public JResponse Response
        {
            get { return this.Context.Response; }
        }

        public ILogger Logger
        {
            get { return this.Context.Logger; }
        }
    }
}
