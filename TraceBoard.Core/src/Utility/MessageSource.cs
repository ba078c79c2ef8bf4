namespace TraceBoard.Core.Utility
{
    /// <summary>
    /// Who sent a logged message: the "from" attribute of JClient's message log.
    /// </summary>
    public enum MessageSource
    {
        Server = 0,
        Client = 1,
    }
}
