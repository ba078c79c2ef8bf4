using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 用户角色类型
    /// </summary>
    public enum UserType
    {
        /// <summary>
        /// 学生
        /// </summary>
        Student = 0,

        /// <summary>
        /// 教师
        /// </summary>
        Teacher = 1,

        /// <summary>
        /// 学生家长
        /// </summary>
        StudentParent = 2,

        WelneZo = 3,

        Vote = 4
    }


    public enum ResumeErrorCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 课堂未开始
        /// </summary>
        NotStart = 2,

        /// <summary>
        /// 用户信息异常
        /// </summary>
        UserError = 3,

        /// <summary>
        /// 会话状态异常
        /// </summary>
        SessionError = 4,

        /// <summary>
        /// 服务端IP变更
        /// </summary>
        IpError = 5,

        /// <summary>
        /// 其他
        /// </summary>
        Others = 6,
    }

    /// <summary>
    /// 课件播放时的动作
    /// </summary>
    public enum ShapeResourceTypes
    {
        /// <summary>
        /// 初始状态
        /// </summary>
        Default = 0,
        /// <summary>
        /// 题库 
        /// </summary>
        Question = 1,
        /// <summary>
        /// 试卷
        /// </summary>
        Exam = 2,
        /// <summary>
        /// 音频
        /// </summary>
        Sound = 3,
        /// <summary>
        /// 视频
        /// </summary>
        Movie = 4
    }
}
