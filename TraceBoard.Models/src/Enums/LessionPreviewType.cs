namespace TraceBoard.Models.Enums
{
    public enum LessionPreviewType
    {
        /// <summary>
        /// 课堂作业
        /// </summary>
        Homework = 1,
        /// <summary>
        /// 课堂上的引导
        /// </summary>
        Guidance = 2,
        /// <summary>
        /// 随堂提问，抢答等
        /// </summary>
        TimelyQuestion = 3,
        /// <summary>
        /// 随堂测验
        /// </summary>
        TimelyTesting=4,
        /// <summary>
        /// 课堂考试
        /// </summary>
        Examination = 5,
        SelfProbe = 6,
        GroupProbe = 7,
        /// <summary>
        /// 课堂签到
        /// </summary>
        Attendance=8,
        /// <summary>
        /// 课堂活动
        /// </summary>
        ClassAcitivity=9,
        /// <summary>
        /// 课堂练习
        /// </summary>
        Excercise = 10,

        Internet = 11,

        General = 12,   //普通预览类型，不需要交互等操作处理

        ClassCheck = 13,
        EggBattle = 14,
        InsideActivity = 15,
        SelfPromotion = 16,
        T2SStreet = 17,
        Reviews = 18,
        Dispense_Text = 19,
        Image = 20,
        VideoFile = 21,
        PicturePro = 22,
        PreviewPack = 23,
        LessionSelecltion = 24,
        LessionVote = 25,
        Satisfaction = 26,
        Recognize = 27
    }
}
