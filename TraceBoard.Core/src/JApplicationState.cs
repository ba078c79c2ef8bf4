using System.Collections.Generic;

namespace TraceBoard.Core
{
    /// <summary>
    /// Values the modules keep for the whole application (JApplication.AppState); an absent key reads as null.
    /// </summary>
    public class JApplicationState
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                lock (this._values)
                {
                    object value;
                    return this._values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (this._values)
                {
                    this._values[key] = value;
                }
            }
        }

        public bool ContailsKey(string key)
        {
            lock (this._values)
            {
                return this._values.ContainsKey(key);
            }
        }
    }
}
