namespace WelneZo
{
    /// <summary>
    /// 课程模式
    /// </summary>
    public enum ClassMode
    {
        /// <summary>
        /// 上课
        /// </summary>
        Start,
        /// <summary>
        /// 继续上次课
        /// </summary>
        Continue,
        /// <summary>
        /// 重新备课
        /// </summary>
        ReNew
    }
}

namespace WelneZo.BeginClassLib
{
    /// <summary>
    /// 课堂状态
    /// </summary>
    public enum ClassState
    {
        /// <summary>
        /// 未上课
        /// </summary>
        NotStarted,
        /// <summary>
        /// 上课中,预评阅
        /// </summary>
        InEvaluation,
        /// <summary>
        /// 上课中,进章点评
        /// </summary>
        CompletedEvaluation,
        /// <summary>
        /// 下课
        /// </summary>
        Completed,
        /// <summary>
        /// 上课中
        /// </summary>
        InProcessing,
        /// <summary>
        /// 已中止/强制结束
        /// </summary>
        Aborted,
        /// <summary>
        /// 获取的课程ID不正确
        /// </summary>
        ErrorLessonid
    }
   
}
