namespace TraceBoard.Models.Enums
{
    /// <summary>
    /// 该枚举值的顺序，对应着数据库中课堂状态数据的各个Region序列
    /// </summary>
    public enum LessonStatusValues
    {
        /// <summary>
        /// 课件ID，string
        /// </summary>
        LessonId = 0,
        /// <summary>
        /// 课件状态，Int32
        /// </summary>
        LessonStatus = 1,
        /// <summary>
        /// 幻灯播放是否处于激活状态,Boolean
        /// </summary>
        CoursewareActiveStatus = 2,
        /// <summary>
        /// 幻灯播放是否已启动流化传输,Boolean
        /// </summary>
        BroardcastStatus = 3,
        /// <summary>
        /// 当前随堂测验学生ID，string
        /// </summary>
        TimelyQuestionStudentId = 4,
        /// <summary>
        /// 随堂测验ID，int
        /// </summary>
        TimelyTestingId = 5,
        /// <summary>
        /// 随堂考试ID，int
        /// </summary>
        ExaminationId = 6,
        /// <summary>
        /// 自由探索ID，int
        /// </summary>
        SelfProbeId = 7,
        /// <summary>
        /// 协作探索ID，int
        /// </summary>
        GroupProbeId = 8,
        /// <summary>
        /// 课堂练习ID，int
        /// </summary>
        ExerciseId = 9,
        /// <summary>
        /// 课堂活动ID，int
        /// </summary>
        ActivityId = 10,
        /// <summary>
        /// 课堂当前翻动页数，int
        /// </summary>
        PageNumber = 11,

        /// <summary>
        /// 教师端课堂主控Form句柄，string
        /// </summary>
        MainHandle = 12,
        /// <summary>
        /// 课堂Path，string
        /// </summary>
        Path = 13,
        /// <summary>
        /// 旁听者数量, Int32
        /// </summary>
        WatcherCount = 14,
        /// <summary>
        /// 教师Pad端是否在线
        /// </summary>
        IsOnline = 15,
        /// <summary>
        /// Pad端选择的主屏索引值
        /// </summary>
        PrimaryScreenIndex = 16,
        /// <summary>
        /// 课前作业ID，string
        /// </summary>
        CurrentHomeworkId = 17,
        /// <summary>
        /// 课堂评价状态，Int32
        /// </summary>
        EvalutionStatus = 18,
        /// <summary>
        /// 下课后的去向，Int32
        /// </summary>
        LS_EndResultAction = 19,
        /// <summary>
        /// 浏览状态，Int32
        /// </summary>
        Browse = 20,
        /// <summary>
        /// 在线、离线、双线，Int32
        /// </summary>
        ClassMode = 21
    }
}
