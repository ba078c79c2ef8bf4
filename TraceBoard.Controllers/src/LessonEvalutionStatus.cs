namespace TraceBoard.Controllers
{
    /// <summary>
    /// The lesson's LessonStatusValues.EvalutionStatus: evaluation sent and waited for, then closed.
    /// </summary>
    public enum LessonEvalutionStatus
    {
        WaitEvalution = 1,
        HasEvalution = 2
    }
}
