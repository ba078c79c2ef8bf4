using Newtonsoft.Json;

namespace ExamStatisServer.Request.RequestData
{
    /// <summary>
    /// 服务的页面类型
    /// </summary>
    public enum StatisticsServicePageType
    {
        /// <summary>
        /// 成绩单
        /// </summary>
        SPChart = 1,
        /// <summary>
        /// 班级试卷正确率
        /// </summary>
        PaperAccuracyChart = 2,
        /// <summary>
        /// 班级试题正确率
        /// </summary>
        QuestionAccuracyChart = 3,
        /// <summary>
        /// 过程分析
        /// </summary>
        ProcessChart = 4,
        /// <summary>
        /// 成绩分布
        /// </summary>
        ScoreChart = 5,
        /// <summary>
        /// 完成情况
        /// </summary>
        StatusChart = 6,

    }


}
