/*
 * A class-logging activity whose Log accepts an entry and returns without keeping it, and which
 * exposes a settable host.
 */
using TraceBoard.Models;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models.ClassLogging {
    public class ClassLoggingActivity : IClassLoggingActivity, IHost {
        #region IClassLoggingActivity Members

        public void Log(int actionId, string description, string ip) {
        }

        #endregion

        #region IHost Members

        /// <summary>
        /// Nothing in this class reads Host.
        /// </summary>
        public IServiceHost Host { get; set; }

        #endregion
    }
}
