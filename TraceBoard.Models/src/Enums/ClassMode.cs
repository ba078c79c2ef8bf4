namespace TraceBoard.Models.Enums
{
    public enum BeginClassMode
    {
        /// <summary>
        /// 创建新课堂
        /// </summary>
        CreateNew = 0,
        /// <summary>
        /// 恢复【未知原因非正常】退出课堂，继续原课堂进度
        /// </summary>
        Resume,
        /// <summary>
        /// 重新再来
        /// </summary>
        Restart,
        /// <summary>
        /// 回顾
        /// </summary>
        Review,
        /// <summary>
        /// 正式上课
        /// </summary>
        Formal,
        /// <summary>
        /// 课前测试
        /// </summary>
        PreTest,
        /// <summary>
        /// 课前导学
        /// </summary>
        PreGuidance,
        /// <summary>
        /// 课前准备
        /// </summary>
        Preclass,
        /// <summary>
        /// 课中
        /// </summary>
        Class,
        /// <summary>
        /// 在线上课
        /// </summary>
        Online,
        /// <summary>
        /// 在线资源上课
        /// </summary>
        OnlineResource,
        /// <summary>
        /// 离线资源上课
        /// </summary>
        OfflineResource,
        /// <summary>
        /// 录播回放
        /// </summary>
        RECORDPLAYBACK,
    }

    /// <summary>
    /// 在线、离线、双线
    /// </summary>
    public enum ClassMode
    {
        Offline,
        Online,
        OffOnline,
        /// <summary>
        /// 课前测试
        /// </summary>
        PreTest,
        /// <summary>
        /// 课前导学
        /// </summary>
        PreGuidance,
        /// <summary>
        /// 高清课堂
        /// </summary>
        HD,
        /// <summary>
        /// 远程课堂
        /// </summary>
        Remote
    }

    public enum ClassVersion
    {
        easyVer,
        advancedVer
    }

    public enum ClassFileState
    {
        None,
        /***文件完全上传顺利完成。****/
        Completed,
        /***意外错误。！***/
        Abort,
        /***客户端主动放弃。！***/
        Cancel,
        /****出错未经系统确认的文件上传。***/
        Error
    }


    public enum ClassFileType
    {
        /// <summary>
        /// 学生列表文件
        /// </summary>
        Students=1,
        /// <summary>
        /// 分组信息文件
        /// </summary>
        Group,

        /// <summary>
        /// 预习课任务数据文件
        /// </summary>
        PreHomeworkContent,

        /// <summary>
        /// 预习课结果数据文件
        /// </summary>
        PreHomeworkResult,
        /// <summary>
        /// 预习课引导结果数据
        /// </summary>
        PreGuidanceResult

    }
}
