using System.Configuration;
using TraceBoard.Core.Exceptions;

namespace TraceBoard.Core
{
    /// <summary>
    /// The application's section of the program's config (&lt;traceboard&gt;): its name and id, the
    /// listening port, the log, and the modules, services, handlers, controllers (the routing table),
    /// message buffer rules, activities and plugins it is made of.
    /// </summary>
    public class JAppConfig : ConfigurationSection
    {
        public const string SectionName = "traceboard";

        public static JAppConfig GetConfig()
        {
            JAppConfig config = ConfigurationManager.GetSection(SectionName) as JAppConfig;
            if (config == null)
            {
                throw new CoreSystemException(ApplicationErrorCode.Config, "The configuration has no <" + SectionName + "> section");
            }
            return config;
        }

        [ConfigurationProperty("appName")]
        public string AppName
        {
            get { return (string)this["appName"]; }
        }

        [ConfigurationProperty("appId")]
        public string AppId
        {
            get { return (string)this["appId"]; }
        }

        [ConfigurationProperty("port", DefaultValue = 10001)]
        public int Port
        {
            get { return (int)this["port"]; }
        }

        [ConfigurationProperty("log")]
        public LogElement Log
        {
            get { return (LogElement)this["log"]; }
        }

        [ConfigurationProperty("modules")]
        public NameValueCollection Modules
        {
            get { return (NameValueCollection)this["modules"]; }
        }

        [ConfigurationProperty("services")]
        public NameValueCollection Services
        {
            get { return (NameValueCollection)this["services"]; }
        }

        [ConfigurationProperty("handlers")]
        public HandlerCollection Handlers
        {
            get { return (HandlerCollection)this["handlers"]; }
        }

        [ConfigurationProperty("controllers")]
        public ControllerCollection Controllers
        {
            get { return (ControllerCollection)this["controllers"]; }
        }

        [ConfigurationProperty("messageBufferRules")]
        public BufferRulesCollection MessageBufferRules
        {
            get { return (BufferRulesCollection)this["messageBufferRules"]; }
        }

        [ConfigurationProperty("activities")]
        public NameValueCollection Activities
        {
            get { return (NameValueCollection)this["activities"]; }
        }

        [ConfigurationProperty("plugins")]
        public NameValueCollection Plugins
        {
            get { return (NameValueCollection)this["plugins"]; }
        }

        internal NameValueCollection GetTypes(string section)
        {
            return this[section] as NameValueCollection;
        }
    }
}
