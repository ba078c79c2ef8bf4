using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json.Linq;
using TraceBoard.Core.Exceptions;

namespace TraceBoard.Core.JController
{
    /// <summary>
    /// Calls the context's action on its controller, each parameter bound by name from the request's
    /// rparams (arrays and objects through Json.NET). A parameter the request leaves out gets its
    /// default value (the declared one for an optional parameter).
    /// </summary>
    public class ActionInvoker : IActionInvoker
    {
        private ControllerContext _context;

        public ActionInvoker(ControllerContext context)
        {
            this._context = context;
        }

        public ActionResult Execute()
        {
            MethodInfo method = this._context.Controller.GetType().GetMethod(this._context.ActionName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
            {
                throw new CoreSystemException(ApplicationErrorCode.Controller, string.Format("{0} has no action {1}", this._context.Controller.GetType().Name, this._context.ActionName));
            }

            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                arguments[i] = Bind(parameters[i], this._context.Request.Params);
            }

            try
            {
                return method.Invoke(this._context.Controller, arguments) as ActionResult;
            }
            catch (TargetInvocationException ex)
            {
                // What the action threw (a BusinessException among others), not the wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static object Bind(ParameterInfo parameter, JObject values)
        {
            JToken value = values == null ? null : values[parameter.Name];
            if (value == null || value.Type == JTokenType.Null)
            {
                if (parameter.IsOptional)
                {
                    return parameter.DefaultValue;
                }
                return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            }
            try
            {
                return value.ToObject(parameter.ParameterType);
            }
            catch (Exception ex)
            {
                throw new CoreSystemException(ApplicationErrorCode.Controller, string.Format("Parameter {0}: {1}", parameter.Name, ex.Message), ex);
            }
        }
    }
}
