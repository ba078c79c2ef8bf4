namespace ExamStatisServer.Objects.Model
{
    /// <summary>
    /// 试卷大题类型（paqamaintype）中按对错统计的题型
    /// </summary>
    public enum ExamType
    {
        EnumMultiChoiceTems = 40,
        EnumMultiPleaseChoiceItems = 60,
        EnumJudgeExam = 90,
        EnumMatchingItems = 100,
    }
}
