namespace TraceBoard.Controllers
{
    /// <summary>
    /// Test type of a timely test record (ILessionActivity.GetTestType) whose results are recordings,
    /// shown on the record page.
    /// </summary>
    public enum LessionTestType
    {
        PhotoRecord = 7
    }
}
