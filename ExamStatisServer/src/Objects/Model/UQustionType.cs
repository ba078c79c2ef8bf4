namespace ExamStatisServer.Objects.Model
{
    /// <summary>
    /// 试卷大题类型（paqamaintype）的值，与 int 比较
    /// </summary>
    public static class UQustionType
    {
        /// <summary>
        /// 多选，答案以 ; 隔开、不计顺序
        /// </summary>
        public const int MultipleChoice = 60;
    }
}
