using TraceBoard.Core.Interface;
using TraceBoard.Core.Interfaces;

namespace TraceBoard.Core.JController
{
    /// <summary>
    /// Base of the controllers: a new instance answers each request; its public methods returning
    /// ActionResult are the actions the routing table names.
    /// </summary>
    public abstract class ControllerBase : IJController
    {
        public ControllerContext ControllerContext { get; private set; }

        public JRequest Request
        {
            get { return this.ControllerContext.Request; }
        }

        public JResponse Response
        {
            get { return this.ControllerContext.Response; }
        }

        public ILogger Logger
        {
            get { return this.ControllerContext.Logger; }
        }

        public virtual void Init(ControllerContext context)
        {
            this.ControllerContext = context;
        }

        public virtual void Dispose()
        {
        }
    }
}
