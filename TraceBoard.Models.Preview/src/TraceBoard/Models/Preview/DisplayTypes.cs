namespace TraceBoard.Models.Preview
{
    /// <summary>
    /// How a result tile shows its result.
    /// </summary>
    public enum DisplayTypes
    {
        Picture,
        Browser,
        Minis
    }
}
