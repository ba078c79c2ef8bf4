using System;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 点播方式下学生的状态对象
    /// </summary>
    [Serializable]
    public class OnlineStudentState
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string pstudentid { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string pstudentname { get; set; }

        /// <summary>
        /// 学生IP
        /// </summary>
        public string pip { get; set; }

        /// <summary>
        /// 在线状态
        /// </summary>
        public int plogin { get; set; }

        /// <summary>
        /// 随堂状态
        /// </summary>
        public int phomework { get; set; }

        /// <summary>
        /// 课间状态
        /// </summary>
        public int pguidance { get; set; }

        /// <summary>
        /// 小组唯一标识
        /// </summary>
        public string pgroup { get; set; }

        /// <summary>
        /// 小组名称
        /// </summary>
        public string pgroupname { get; set; }

        /// <summary>
        /// 学生性别
        /// </summary>
        public int pgender { get; set; }
    }
}
