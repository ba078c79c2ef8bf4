/*
 * Raises Terminated whenever WMI reports that a process with the given executable name has ended.
 * The constructor builds the query and starts listening at once, so handlers added later miss any
 * exit reported before then; Dispose stops and releases the watcher.
 */
using System;
using System.Management;

namespace FenmeNo.TraceClassWatcher
{
    public class ProcessWatcher
    {
        ManagementEventWatcher watcher;
        /// <summary>
        /// Terminated
        /// </summary>
        public event EventHandler Terminated;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessWatcher(string appName)
        {
            string waittime = "3"; // seconds
            // WITHIN 3 makes WMI poll every 3 seconds, so an exit may be reported up to that late;
            // escaping backslashes and quotes keeps the name inside the WQL literal.
            string query =
                "SELECT * FROM __InstanceDeletionEvent " +
                " WITHIN  " + waittime +
                " WHERE TargetInstance ISA 'Win32_Process' " +
                " AND TargetInstance.Name = '" + (appName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "'";

            //create a watcher and listen for events
            this.watcher = new ManagementEventWatcher(new ManagementScope(@"root\CIMV2"), new EventQuery(query));

            watcher.EventArrived += new EventArrivedEventHandler(OnEventArrived);
            watcher.Start();
        }

        public void Dispose()
        {
            this.watcher.Stop();
            this.watcher.Dispose();
        }

        private void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            // Swallows any exception here, including one thrown by a subscriber's handler.
            try
            {
                string className = e.NewEvent.ClassPath.ClassName;
                Console.WriteLine(className);

                if (className.CompareTo("__InstanceDeletionEvent") == 0)
                {
                    if (this.Terminated != null)
                    {
                        this.Terminated.Invoke(this, e);
                    }
                }

            }
            catch (System.Exception)
            {
            }
        }
    }
}
