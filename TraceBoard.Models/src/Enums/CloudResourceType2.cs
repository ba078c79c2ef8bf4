namespace TraceBoard.Models.Enums
{
    public enum CloudResourceType2
    {
        Unknown = -1,
        /// <summary>
        /// 探索卷
        /// </summary>
        Probe = 11,
        /// <summary>
        /// 考试卷
        /// </summary>
        Examination = 13,
        /// <summary>
        /// 课堂活动
        /// </summary>
        Activity = 17
    }
}
