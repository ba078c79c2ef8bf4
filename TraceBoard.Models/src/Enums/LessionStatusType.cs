using System.ComponentModel;

namespace TraceBoard.Models.Enums
{
    public enum LessionStatusType
    {
        /// <summary>
        /// 未开始
        /// </summary>
        NotStarted = 0,
        /// <summary>
        /// 正在点名
        /// </summary>
        InEvaluation = 1,
        /// <summary>
        /// 点名完成,新增
        /// </summary>
        CompletedEvaluation = 2,
        /// <summary>
        /// 课堂互动已开始，此时双线状态变为离线
        /// </summary>
        Completed = 3,
        /// <summary>
        /// 正在处理课堂结束前的操作
        /// </summary>
        InProcessing = 4,
        /// <summary>
        /// 课堂中断
        /// </summary>
        Aborted = 5,
        [Description("课堂ID已错误")]
        ErrorLessionid = 6,
        /// <summary>
        /// 课堂暂停
        /// </summary>
        Pause = 7
    }
}
