/*
 * Contract for objects that dump themselves through a DataDumpWriter.
 */
namespace TraceBoard.Core
{
    public interface IDataDump
    {
        void Dump(DataDumpWriter writer);
    }
}
