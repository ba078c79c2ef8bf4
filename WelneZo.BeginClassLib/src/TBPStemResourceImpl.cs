namespace WelneZo
{
    /// <summary>
    /// 课程来源
    /// </summary>
    public enum TBPStemFromTypes
    {
        /// <summary>
        /// 本地
        /// </summary>
        Local = 0,
        /// <summary>
        /// FP新备课
        /// </summary>
        FPLessons = 1
    }
    /// <summary>
    /// 教研课类型：链接授课方式
    /// </summary>
    public  enum TBPStemClassTypes
    {
        /// <summary>
        /// 不链接
        /// </summary>
        Local = 0,
        /// <summary>
        /// 链接联网授课
        /// </summary>
        NewWork = 1,
        /// <summary>
        /// 链接离线授课
        /// </summary>
        OffLineNewWork = 2
    }

}
