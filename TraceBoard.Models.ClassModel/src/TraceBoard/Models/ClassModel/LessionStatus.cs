using TraceBoard.Models.Enums;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 登录、重连所检查的课堂状态（Lession.LessionStatus）。课堂状态的值是 LessionStatusType：
    /// 上课开始后为 InProcessing，教师和学生（离线、在线）都在此状态下登录。
    /// </summary>
    internal enum LessionStatus
    {
        None = LessionStatusType.NotStarted,
        Starting = LessionStatusType.InProcessing,
        Running = LessionStatusType.InProcessing,
        Pause = LessionStatusType.Pause,
        /// <summary>
        /// 练习中、准备中：没有代码设置的状态
        /// </summary>
        Practicing = 8,
        Prepare = 9
    }

    /// <summary>
    /// 上课时发给客户机（非本机连接）的命令
    /// </summary>
    internal enum SocketCommand
    {
        /// <summary>
        /// 关闭客户机的触控功能（退出桌面应用）
        /// </summary>
        TouchClosing = 310501,
        /// <summary>
        /// 本次上课是否为在线授课（isOnline）
        /// </summary>
        IsOnlineClass = 310502
    }

    /// <summary>
    /// 助手二维码中的绑定方式（JApplication.PMode）：在线/双线课堂绑定到班级，离线课堂绑定到课时
    /// </summary>
    internal enum BindBookMode
    {
        BindInClass = 0,
        BindPoint = 1
    }

    /// <summary>
    /// 计时题类型（TimelyQuestionRecord.SubType）中的主观题：描红、问答、录音发言
    /// （1 单选、2 多选、3 判断、6 拍照、7 录音）
    /// </summary>
    internal enum EnumTimelyQuestionSubType
    {
        DrawStar = 4,
        AnswerQuestion = 5,
        Speak = 7
    }

    /// <summary>
    /// 学生提交的结果包（zip）的资源内容类型（Resource.ContentType）
    /// </summary>
    internal static class TraceBoardDataContentType
    {
        public const int Package = (int)ContentType.Zip;
    }
}
