/*
 * Keeps one process-wide table of connections keyed by ConnectionId, and every access goes through
 * one lock. It serves lookups by id or address, bulk disconnects and snapshots from that table.
 * Close and CloseAll only disconnect clients; entries leave the table only through Remove.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;

namespace TraceBoard.Core.Objects
{
    internal class ClientManager
    {
        Dictionary<long, JClient> _clients = new Dictionary<long, JClient>();

        static ClientManager _instance = new ClientManager();
        private object _sync = new object();
        public static ClientManager Instance
        {
            get { return _instance; }
        }

        public bool ContainsIp(IPAddress ip)
        {
            bool result = false;
            lock (_sync)
            {
                foreach (JClient c in _clients.Values.ToList())
                {
                    // Addresses are compared as strings, so an IPv4 address and its IPv4-mapped
                    // IPv6 form count as different.
                    if (c.IpAddress.ToString() == ip.ToString())
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Calls Disconnect while holding this lock, and Disconnect then takes the client's own
        /// sync lock. The entry stays in the table until Remove is called.
        /// </summary>
        public void Close(long id)
        {
            lock (_sync)
            {
                if (_clients.ContainsKey(id))
                {
                    JClient client = _clients[id];
                    client.Disconnect();
                }
            }
        }

        public void Remove(long id)
        {
            lock (_sync)
            {
                if (_clients.ContainsKey(id))
                {
                    _clients.Remove(id);
                }
            }
        }

        public bool ContainsId(long id)
        {
            bool b;
            lock (_sync)
            {
                b = _clients.ContainsKey(id);
            }
            return b;
        }

        public JClient GetByID(long id)
        {
            lock (_sync)
            {
                if (!_clients.ContainsKey(id))
                {
                    return null;
                }
                return _clients[id];
            }
        }
        public JClient GetByIp(string ip)
        {
            lock (_sync)
            {
                foreach (JClient c in _clients.Values.ToList())
                {
                    // Only connections with Weight 100 or more match. When several such
                    // connections share an address, the one returned depends on dictionary
                    // enumeration order.
                    if (c.IpAddress.ToString() == ip && c.Weight >= 100)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public void CloseAll()
        {
            lock (_sync)
            {
                // Iterating a copy keeps the loop valid if the table changes during it. For
                // example, a Disconnected handler on this thread could call Remove, and the
                // re-entrant lock lets that call through.
                foreach (JClient c in _clients.Values.ToList())
                {
                    c.Disconnect();
                }
            }
        }

        public List<IPAddress> GetAllAddresses()
        {
            // One entry per connection, so an address with several connections appears several
            // times.
            List<IPAddress> ret = new List<IPAddress>();
            lock (_sync)
            {
                foreach (JClient c in _clients.Values)
                {
                    ret.Add(c.IpAddress);
                }
            }
            return ret;
        }

        public List<JClient> GetAllConnections()
        {
            List<JClient> ret;
            lock (_sync)
            {
                ret = _clients.Values.ToList();
            }
            return ret;
        }

        public void Add(JClient client)
        {
            lock (_sync)
            {
                // Dictionary.Add throws ArgumentException if this ConnectionId is already
                // registered.
                this._clients.Add(client.ConnectionId, client);
            }
        }
    }  
}
