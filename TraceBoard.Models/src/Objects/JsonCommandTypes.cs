using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 教师端（电子教案）发给各端的推送命令号
    /// </summary>
    public static class JsonCommandTypes
    {
        /// <summary>
        /// 课堂结束
        /// </summary>
        public const int welnezo_command_endclass = (int)ResponseCommandType.EndClass;

        /// <summary>
        /// 通知教师授课界面结束上课
        /// </summary>
        public const int welnezo_command_screen_owner_end = (int)ResponseCommandType.EndClassToTeacher;

        /// <summary>
        /// 把当前页作为课堂活动分发给学生
        /// </summary>
        public const int welnezo_command_distribution_lesson = (int)ResponseCommandType.SendClassAcitivity;

        /// <summary>
        /// 通知教师端有新分发的活动
        /// </summary>
        public const int welnezo_command_preview_distribution_lesson_notice_teacher = (int)ResponseCommandType.AddNewActivity;
    }
}
