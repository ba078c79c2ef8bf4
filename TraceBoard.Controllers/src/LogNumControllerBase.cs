using System.Reflection;
using TraceBoard.Core.JController;
using WelneZo.LogNumAttribute;

namespace TraceBoard.Controllers
{
    /// <summary>
    /// Base of the controllers with [LogNumAttribute] actions: each request to such an action records
    /// its use (ToolsForState.SetLogNumAttribute) as the action is invoked.
    /// </summary>
    public abstract class LogNumControllerBase : ControllerBase
    {
        public override void Init(ControllerContext context)
        {
            base.Init(context);
            MethodInfo action = GetType().GetMethod(context.ActionName, BindingFlags.Public | BindingFlags.Instance);
            LogNumAttribute attribute = action == null ? null : (LogNumAttribute)action.GetCustomAttribute(typeof(LogNumAttribute));
            if (attribute != null)
            {
                ToolsForState.SetLogNumAttribute(attribute);
            }
        }
    }
}
