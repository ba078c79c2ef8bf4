namespace TraceBoard.Models.Data
{
    public enum TeacherAskQuestionType
    {
        /// <summary>
        /// 抢答
        /// </summary>
        Answer = 1,

        /// <summary>
        /// 先答
        /// </summary>
        PreemptiveAnswer = 2,
        
        /// <summary>
        /// 随机抢答
        /// </summary>
        RandomAnswer = 3,

        /// <summary>
        /// 不指定抢答
        /// </summary>
        AskQuestion = 4
    }
}
