namespace ExamStatisServer.Objects.Model
{
    /// <summary>
    /// 试卷大题类型（paqamaintype）
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// 多选，答案以 ; 隔开、不计顺序
        /// </summary>
        ItemMostSelectChoice = 60,
    }
}
