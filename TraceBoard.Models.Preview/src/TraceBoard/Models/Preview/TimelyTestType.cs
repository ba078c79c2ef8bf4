namespace TraceBoard.Models.Preview
{
    /// <summary>
    /// The kinds of a timed test (TimelyQuestionRecord.SubType) whose results have pages of their
    /// own: photos and recordings.
    /// </summary>
    public enum TimelyTestType
    {
        PhotoTest = 6,
        Record = 7
    }
}
