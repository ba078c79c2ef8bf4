namespace TraceBoard.Core
{
    /// <summary>
    /// What an IDataDump writes its state to.
    /// </summary>
    public class DataDumpWriter
    {
    }
}
