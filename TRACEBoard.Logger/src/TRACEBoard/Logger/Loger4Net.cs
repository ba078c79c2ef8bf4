/*
 * Sends log calls to one log4net logger named after this type. The logger is created once, when
 * the class is first loaded, and all calls on the single shared instance go through it. Callers
 * pass a composite format string and its arguments, and log4net fills them in.
 */
using log4net.Config;
using log4net;
using TraceBoard.Core.Interface;

namespace TRACEBoard.Logger
{
    public class Loger4Net : ILogger
    {
        static Loger4Net _logger;
        private Loger4Net()
        {
        }

        /// <summary>
        /// Builds the shared instance on first access and returns that same object on later calls.
        /// </summary>
        public static Loger4Net Instance
        {
            get
            {
                if (_logger == null)
                {
                    _logger = new Loger4Net();
                }
                return _logger;
            }
        }

        static log4net.ILog myLog4Net = log4net.LogManager.GetLogger(typeof(Loger4Net));

        public void Debug(string message, params object[] args)
        {
            // Debug and Info check whether the level is enabled before formatting, so disabled
            // levels cost no string work.
            if (myLog4Net.IsDebugEnabled)
            {
                myLog4Net.DebugFormat(message, args);
            }
        }

        public void Info(string message, params object[] args)
        {
            if (myLog4Net.IsInfoEnabled)
            {
                myLog4Net.InfoFormat(message, args);
            }
        }

        public void Error(string message, params object[] args)
        {
            myLog4Net.ErrorFormat(message, args);
        }

        public void Warn(string message, params object[] args)
        {
            myLog4Net.WarnFormat(message, args);
        }


        /// <summary>
        /// Only writes a fixed Info line marking shutdown; no log4net resources are released here.
        /// </summary>
        public void Close()
        {
            Loger4Net.myLog4Net.Info("【程序关闭】");
        }
    }
}
