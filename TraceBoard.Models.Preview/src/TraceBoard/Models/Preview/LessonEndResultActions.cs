namespace TraceBoard.Models.Preview
{
    /// <summary>
    /// Where the teacher goes when the class ends (LessonStatusValues.LS_EndResultAction): back to
    /// preparing, the class finished or not.
    /// </summary>
    public enum LessonEndResultActions
    {
        LER_BackToPrepare = 1,
        LER_BackToPrepare_Unfinished = 2
    }
}
