namespace ExamStatisServer.Request.Model
{
    public enum QuestionType
    {
        /// <summary>
        /// 单选
        /// </summary>
        OneChoise = 10,
        /// <summary>
        /// 多选
        /// </summary>
        MultiChoise = 20,
        /// <summary>
        /// 判断
        /// </summary>
        Decide = 30,
        /// <summary>
        /// 填空
        /// </summary>
        FillBank = 40,
        /// <summary>
        /// 连线题
        /// </summary>
        Line = 60,
        /// <summary>
        /// 简答
        /// </summary>
        Subjective = 61,
    }
   

   
}
