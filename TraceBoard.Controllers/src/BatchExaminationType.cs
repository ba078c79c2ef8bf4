namespace TraceBoard.Controllers
{
    /// <summary>
    /// Question type of a timely test (rtype of SendTimelyTestFromTeacher, the record's SubType).
    /// </summary>
    public enum BatchExaminationType
    {
        SingleSelect = 1,
        MultipleSelect = 2,
        TrueOrFalse = 3,
        PhotoRecord = 6,
        AudioRecord = 7
    }
}
