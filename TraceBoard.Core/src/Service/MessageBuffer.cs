using System.Collections.Generic;
using System.Linq;
using TraceBoard.Core.JProtocal;

namespace TraceBoard.Core.Service
{
    /// <summary>
    /// The pushes kept for each connection id, so that a client that reconnects (UpdateConnection,
    /// SendBuffer) gets what it missed. Only pushes with a rule in messageBufferRules are kept; the
    /// rule of a push says what it does to the connection's buffer:
    /// Append - kept beside the others; Last - replaces the kept pushes of its own id and of the
    /// rule's ids; Remove - removes the kept pushes of its own id and of the rule's ids, and is not
    /// kept; Clear - empties the buffer, and is not kept.
    /// </summary>
    internal class MessageBuffer
    {
        private Dictionary<int, RuleCollection> _rules = new Dictionary<int, RuleCollection>();
        private Dictionary<long, List<JResponseMessage>> _messages = new Dictionary<long, List<JResponseMessage>>();
        private object _sync = new object();

        public MessageBuffer(BufferRulesCollection rules)
        {
            foreach (RuleCollection rule in rules)
            {
                this._rules[int.Parse(rule.Name)] = rule;
            }
        }

        public void Add(long connectionId, JResponseMessage message)
        {
            RuleCollection rule;
            if (!this._rules.TryGetValue(message.ppid, out rule))
            {
                return;
            }
            HashSet<int> ids = new HashSet<int>(rule.Cast<RuleElement>().Select(r => r.Id));
            ids.Add(message.ppid);
            lock (this._sync)
            {
                List<JResponseMessage> messages;
                if (!this._messages.TryGetValue(connectionId, out messages))
                {
                    messages = new List<JResponseMessage>();
                    this._messages.Add(connectionId, messages);
                }
                switch (rule.Type)
                {
                    case RuleTypes.Append:
                        messages.Add(message);
                        break;
                    case RuleTypes.Last:
                        messages.RemoveAll(m => ids.Contains(m.ppid));
                        messages.Add(message);
                        break;
                    case RuleTypes.Remove:
                        messages.RemoveAll(m => ids.Contains(m.ppid));
                        break;
                    case RuleTypes.Clear:
                        messages.Clear();
                        break;
                }
            }
        }

        public void Move(long oldConnectionId, long newConnectionId)
        {
            lock (this._sync)
            {
                List<JResponseMessage> messages;
                if (oldConnectionId == newConnectionId || !this._messages.TryGetValue(oldConnectionId, out messages))
                {
                    return;
                }
                this._messages.Remove(oldConnectionId);
                List<JResponseMessage> newer;
                if (this._messages.TryGetValue(newConnectionId, out newer))
                {
                    messages.AddRange(newer);
                }
                this._messages[newConnectionId] = messages;
            }
        }

        public List<JResponseMessage> GetMessages(long connectionId, long fromMessageId)
        {
            lock (this._sync)
            {
                List<JResponseMessage> messages;
                if (!this._messages.TryGetValue(connectionId, out messages))
                {
                    return new List<JResponseMessage>();
                }
                return messages.Where(m => m.pmsgid > fromMessageId).ToList();
            }
        }
    }
}
