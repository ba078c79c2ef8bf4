namespace TraceBoard.Models.Enums
{
    /// <summary>
    /// 课堂分组状态
    /// </summary>
    public enum GroupState
    {
        NotGroup = 0,
        Grouped = 1
    }
}
