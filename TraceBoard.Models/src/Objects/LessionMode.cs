namespace TraceBoard.Models.Objects
{
    public enum LessionMode : int
    {
        /// <summary>
        /// 课堂
        /// </summary>
        Lession = 1,

        /// <summary>
        /// 自由探索
        /// </summary>
        Probe = 2,

        /// <summary>
        /// 协作探索
        /// </summary>
        GroupProbe = 3,

        /// <summary>
        /// 课堂总结
        /// </summary>
        Summary = 4,

        /// <summary>
        /// 课堂作业
        /// </summary>
        Homework = 5,
        /// <summary>
        /// 课堂引导
        /// </summary>
        Guidance = 6,

        /// <summary>
        /// 动画展示
        /// </summary>
        Animation = 7,
    }
}
