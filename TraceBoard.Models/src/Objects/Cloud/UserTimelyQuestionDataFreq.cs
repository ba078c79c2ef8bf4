namespace TraceBoard.Models.Objects.Cloud
{
    /// <summary>
    /// 本节课各类即时问答（记录类型 a～e）的次数
    /// </summary>
    public class UserTimelyQuestionDataFreq
    {
        public int a { get; set; }

        public int b { get; set; }

        public int c { get; set; }

        public int d { get; set; }

        public int e { get; set; }
    }
}
