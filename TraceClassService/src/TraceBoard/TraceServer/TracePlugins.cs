/*
 * Loads the plugin objects listed in the plugins section of the running application's
 * configuration and brings them up against the tray host. It must be constructed after the
 * application has started, since the constructor reads JApplication.Current.
 */
using TraceBoard.Models;
using TraceBoard.Models.Plugins;
using TraceBoard.Core;


namespace TraceBoard.TraceServer
{
    public class TracePlugins
    {
        IPlugin[] _plugins;
        IServiceHost _host;

        public TracePlugins(IServiceHost host)
        {
            this._host = host;
            JAppConfig config = JApplication.Current.AppConfig;
            ConfigContainer container = new ConfigContainer(config, "plugins");
            _plugins = container.GetItems<IPlugin>();
        }

        public void Init()
        {
            if (_plugins == null)
            {
                return;
            }
            foreach (var plugin in _plugins)
            {
                if (plugin == null)
                {
                    continue;
                }

                // Init runs for every non-null plugin, disabled ones included; only enabled
                // plugins are then attached.
                plugin.Init(_host);

                if (plugin.Disabled)
                {
                    continue;
                }
                
                plugin.Attach();
            }
        }

    }
}
