namespace PowerPointControlLib.Entitys
{
    /// <summary>
    /// 分享输入数据定义
    /// </summary>
    public class ShareInputArgs
    {
        /// <summary>
        /// 操作码
        /// </summary>
        public string CmdKey { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public string ArgDatas { get; set; }
    }

    /// <summary>
    /// 进程信息
    /// </summary>
    public class ShareProcessInfo
    {
        /// <summary>
        /// 进程ID
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// MainModule 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// MainModule 模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// MainModule 文件版本信息
        /// </summary>
        public string FileVersion { get; set; }
    }
}
