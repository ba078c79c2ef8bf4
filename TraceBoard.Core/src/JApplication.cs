using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using log4net.Config;
using Newtonsoft.Json;
using TraceBoard.Core.Exceptions;
using TraceBoard.Core.Interface;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core.JController;
using TraceBoard.Core.JProtocal;
using TraceBoard.Core.Service;

namespace TraceBoard.Core
{
    /// <summary>
    /// The class server: reads its section of the config (JAppConfig), creates the modules, handlers
    /// and the routing table from protocol id (rpid) to controller action, listens (JServer) and
    /// answers each request: pret 1 and the action's result, or pret 0 with perrorcode (StatusCode)
    /// and, for a BusinessException, presp.pbserrcode/pbserrmsg. The reply carries the request's
    /// rpid, rkey, rmsgid and rpver as ppid, pkey, pmsgid and pver.
    /// </summary>
    public class JApplication
    {
        /// <summary>
        /// How many sends may run at once (JClient.Send waits on Sema).
        /// </summary>
        private const int max_sending = 10;

        private long _connectionId;
        private List<IJModule> _modules = new List<IJModule>();
        private List<IService> _services = new List<IService>();
        private Dictionary<int, Route> _routes = new Dictionary<int, Route>();

        public static JApplication Current { get; private set; }

        public JApplication(ILogger logger, string classDir, string serverAddress)
        {
            Current = this;
            this.Logger = logger;
            this.ClassDir = classDir;
            this.ServerIp = serverAddress;
            this.AppConfig = JAppConfig.GetConfig();
            if (!string.IsNullOrEmpty(this.AppConfig.Log.FileName))
            {
                // The log4net configuration of Logger.Instance (a <log4net> element, also inside a <configuration>).
                XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.AppConfig.Log.FileName)));
            }
            this.AppState = new JApplicationState();
            this.Sema = new JSemaphore(max_sending);
            this.JServer = new TcpServer(this, this.AppConfig.Port, this.AppConfig.MessageBufferRules);
        }

        public event EventHandler OnStarted;
        public event EventHandler OnClosed;
        /// <summary>
        /// Raised for each request before it is answered; sender is the JContext.
        /// </summary>
        public event EventHandler<JEventArgs> BeginRequest;
        /// <summary>
        /// Raised after BeginRequest; sender is the JContext.
        /// </summary>
        public event EventHandler<JEventArgs> AuthenticateRequest;
        public event EventHandler<JClientCreatedEventArgs> ClientCreated;

        public ILogger Logger { get; private set; }
        public JAppConfig AppConfig { get; private set; }
        public TcpServer JServer { get; private set; }
        /// <summary>
        /// The started service (services section) that shows students' screens, if any.
        /// </summary>
        public IScreenViewService ViewService { get; private set; }
        public JApplicationState AppState { get; private set; }
        public JSemaphore Sema { get; private set; }
        public string ClassDir { get; private set; }

        public string ServerIp { get; set; }
        public string ServerName { get; set; }
        public string IiNum { get; set; }
        public string TeacherID { get; set; }
        public string TeacherName { get; set; }
        public string ClassName { get; set; }
        public string ClassID { get; set; }
        public int PMode { get; set; }
        public string PCode { get; set; }
        public string CloudSid { get; set; }
        public bool ClassInProcessing { get; set; }

        public long CreateConnectionId()
        {
            return Interlocked.Increment(ref this._connectionId);
        }

        /// <summary>
        /// Creates the modules, handlers and routes, starts listening and the services. Every type
        /// created from the config passes LicenseManager.Validate: a type that carries a
        /// LicenseProviderAttribute (TraceBoard.Models's AuthenticationModule carries TraceBoard.Models.License's provider) starts only
        /// with a valid licence, else LicenseException, which StartForm reports.
        /// </summary>
        public void Start()
        {
            foreach (TypeElement element in this.AppConfig.Modules)
            {
                IJModule module = (IJModule)CreateLicensed(element.Type);
                module.Init(this);
                this._modules.Add(module);
            }
            foreach (HandlerElement element in this.AppConfig.Handlers)
            {
                this._routes.Add(element.Id, new Route() { Handler = (IJHandler)CreateLicensed(element.Type) });
            }
            foreach (ActionCollection controller in this.AppConfig.Controllers)
            {
                Type type = Type.GetType(controller.Type, true);
                LicenseManager.Validate(type);
                foreach (ActionElement action in controller)
                {
                    this._routes.Add(action.Id, new Route() { ControllerType = type, ActionName = action.Name });
                }
            }

            this.JServer.Start();
            foreach (TypeElement element in this.AppConfig.Services)
            {
                IService service = (IService)CreateLicensed(element.Type);
                if (service.Disabled)
                {
                    continue;
                }
                service.Start();
                this._services.Add(service);
                if (service is IScreenViewService)
                {
                    this.ViewService = (IScreenViewService)service;
                }
            }

            if (this.OnStarted != null)
            {
                this.OnStarted(this, EventArgs.Empty);
            }
        }

        public void Close()
        {
            foreach (IService service in this._services)
            {
                service.Stop();
            }
            this._services.Clear();
            this.JServer.Stop();
            foreach (IJModule module in this._modules)
            {
                module.Dispose();
            }
            this._modules.Clear();
            this._routes.Clear();
            if (this.OnClosed != null)
            {
                this.OnClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Answers one request (called by JClient on the connection's reading thread).
        /// </summary>
        public void Execute(JContext context)
        {
            JResponseMessage reply = new JResponseMessage()
            {
                pret = 1,
                perrorcode = (int)StatusCode.Succeed,
                presp = new presp(),
            };
            try
            {
                JRequestMessage message = JsonConvert.DeserializeObject<JRequestMessage>(context.RequestText);
                if (message == null)
                {
                    throw new CoreSystemException(ApplicationErrorCode.Application, "Empty request");
                }
                reply.pver = message.rpver;
                reply.ppid = message.rpid;
                reply.pkey = message.rkey;
                reply.pmsgid = message.rmsgid;
                context.Request = new JRequest(context.Client, message);

                JEventArgs args = new JEventArgs(message);
                if (this.BeginRequest != null)
                {
                    this.BeginRequest(context, args);
                }
                if (this.AuthenticateRequest != null)
                {
                    this.AuthenticateRequest(context, args);
                }
                reply.presp.pdata = Dispatch(context, message.rpid);
            }
            catch (BusinessException ex)
            {
                this.Logger.Error("Business error {0} (rpid {1}): {2}", ex.Code, reply.ppid, ex.Message);
                reply.pret = 0;
                reply.perrorcode = (int)StatusCode.BusinessError;
                reply.presp.pbserrcode = ex.Code;
                reply.presp.pbserrmsg = ex.Message;
            }
            catch (Exception ex)
            {
                this.Logger.Error("Request failed (rpid {0}): {1}", reply.ppid, ex);
                reply.pret = 0;
                reply.perrorcode = (int)(ex is CoreExceptionBase || ex is JsonException ? StatusCode.InvalidRequest : StatusCode.ServerError);
                reply.perrormessage = ex.Message;
            }

            if (context.Response.OutputStream.Length > 0)
            {
                context.Response.OutputStream.Position = 0;
                context.Client.Send(context.Response.OutputStream);
            }
            context.Client.Send(reply);
        }

        /// <summary>
        /// A "UnitTest" frame registers the connection (Weight 100: a registered client).
        /// </summary>
        public void RegistryConnection(JClient client)
        {
            client.Weight = 100;
        }

        internal void OnClientCreated(JClient client)
        {
            if (this.ClientCreated != null)
            {
                this.ClientCreated(this, new JClientCreatedEventArgs(client));
            }
        }

        private object Dispatch(JContext context, int rpid)
        {
            Route route;
            if (!this._routes.TryGetValue(rpid, out route))
            {
                throw new CoreSystemException(ApplicationErrorCode.Controller, "No route for rpid " + rpid);
            }
            if (route.Handler != null)
            {
                route.Handler.ProcessRequest(context.Request);
                return null;
            }

            IJController controller = (IJController)Activator.CreateInstance(route.ControllerType);
            try
            {
                ControllerContext controllerContext = new ControllerContext(context, controller, route.ActionName);
                controller.Init(controllerContext);
                ActionResult result = new ActionInvoker(controllerContext).Execute();
                return result == null ? null : result.Data;
            }
            finally
            {
                controller.Dispose();
            }
        }

        private static object CreateLicensed(string typeName)
        {
            object instance = ConfigContainer.Create(typeName);
            LicenseManager.Validate(instance.GetType(), instance);
            return instance;
        }

        private class Route
        {
            public IJHandler Handler;
            public Type ControllerType;
            public string ActionName;
        }
    }
}
