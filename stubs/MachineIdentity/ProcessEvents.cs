/*
 * Stand-in for the part of System.Management (WMI) that the watcher (TraceClassWatcher) uses: an event query
 * "SELECT * FROM __InstanceDeletionEvent WITHIN n WHERE TargetInstance ISA 'Win32_Process' AND
 * TargetInstance.Name = 'x.exe'". Mono has no WMI, so the process list is polled every n seconds
 * (ProcessTable, which also finds a managed program that Mono runs under the runtime's name) and
 * EventArrived is raised, with an event of class __InstanceDeletionEvent, for each process of that
 * name that was there at the last poll and is gone now. Only this query is understood.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementScope
    {
        public ManagementScope(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }

    public class EventQuery
    {
        public EventQuery(string queryString)
        {
            this.QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementPath
    {
        internal ManagementPath(string className)
        {
            this.ClassName = className;
        }

        public string ClassName { get; private set; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            this.NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; private set; }
    }

    public class ManagementEventWatcher : IDisposable
    {
        private const string deletion_event = "__InstanceDeletionEvent";
        private string _processName;
        private int _interval;
        private Timer _timer;
        private HashSet<int> _processIds;

        public ManagementEventWatcher(ManagementScope scope, EventQuery query)
        {
            string text = query.QueryString;
            Match name = Regex.Match(text, @"TargetInstance\.Name\s*=\s*'((?:[^'\\]|\\.)*)'");
            if (text.IndexOf(deletion_event, StringComparison.OrdinalIgnoreCase) < 0 || text.IndexOf("Win32_Process", StringComparison.OrdinalIgnoreCase) < 0 || !name.Success)
            {
                throw new NotSupportedException("Only process deletion events by name are supported: " + text);
            }
            this._processName = Path.GetFileNameWithoutExtension(Regex.Replace(name.Groups[1].Value, @"\\(.)", "$1"));
            Match within = Regex.Match(text, @"WITHIN\s+(\d+)", RegexOptions.IgnoreCase);
            this._interval = (within.Success ? int.Parse(within.Groups[1].Value) : 1) * 1000;
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            this._processIds = GetProcessIds();
            this._timer = new Timer(Poll, null, this._interval, Timeout.Infinite);
        }

        public void Stop()
        {
            if (this._timer != null)
            {
                this._timer.Dispose();
                this._timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private HashSet<int> GetProcessIds()
        {
            return new HashSet<int>(ProcessTable.GetProcessesByName(this._processName).Select(p => p.Id));
        }

        private void Poll(object state)
        {
            HashSet<int> current = GetProcessIds();
            int ended = this._processIds.Count(id => !current.Contains(id));
            this._processIds = current;
            for (int i = 0; i < ended; i++)
            {
                if (this.EventArrived != null)
                {
                    this.EventArrived(this, new EventArrivedEventArgs(new ManagementBaseObject(new Dictionary<string, object>()) { ClassPath = new ManagementPath(deletion_event) }));
                }
            }
            // The next poll is set once this one (and the handlers it ran) is done, so polls never overlap.
            Timer timer = this._timer;
            if (timer != null)
            {
                try
                {
                    timer.Change(this._interval, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
