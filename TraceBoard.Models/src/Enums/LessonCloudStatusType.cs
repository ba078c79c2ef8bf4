namespace TraceBoard.Models.Enums
{
    public enum LessonCloudStatusType
    {
        /// <summary>
        /// 没有开始
        /// </summary>
        NotStarted = 1,

        /// <summary>
        /// 被中断
        /// </summary>
        Aborted = 2,

        /// <summary>
        /// 已完成
        /// </summary>
        Completed = 3,

        /// <summary>
        /// 还在进行中
        /// </summary>
        InProcessing = 4
    }
}
