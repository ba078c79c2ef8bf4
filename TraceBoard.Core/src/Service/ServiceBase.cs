namespace TraceBoard.Core.Service
{
    /// <summary>
    /// A service the application starts with itself (the "services" section) and stops on Close.
    /// </summary>
    public abstract class ServiceBase : IService
    {
        protected ServiceBase(ServiceTypes serviceType)
        {
            this.ServiceType = serviceType;
        }

        public ServiceTypes ServiceType { get; private set; }

        public bool Disabled { get; set; }

        public abstract void Start();

        public abstract void Stop();
    }
}
