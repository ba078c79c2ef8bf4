/*
 * Dumpable server contract: start, close and clear, integer-id connections looked up by IP
 * address, string or Stream messages, and UpdateConnection from an old id to a new one.
 */
using System.IO;

namespace TraceBoard.Core.Interfaces
{
    public interface IServer:IDataDump
    {
        void Start();
        void Close();

        void Clear();

        bool IsConnectionAlive(int connectionId);
        void Remove(int connectionId);
        int FindId(string ipAddress);

        void SendMessage(int connectionId, string message);
        void SendMessage(int connectionId, Stream message);

        void UpdateConnection(int oldId, int newId);
    }
}
