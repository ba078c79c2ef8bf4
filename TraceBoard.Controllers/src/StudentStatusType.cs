namespace TraceBoard.Controllers
{
    /// <summary>
    /// What a student has handed in (StudentLessionState.ptype of the push to the teacher, beside
    /// 2 timely test, 3 examination, 6 class activity and 10 exercise).
    /// </summary>
    public enum StudentStatusType
    {
        学生点评提交 = 1,
        学生自主探究提交 = 4
    }
}
