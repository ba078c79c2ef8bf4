namespace WelneZo.TBPUploadLib.PLPackages
{
    /// <summary>
    /// 课件包上传参数
    /// </summary>
    public class TBPUploadParameters
    {
        /// <summary>
        /// 云端会话 sid
        /// </summary>
        public string Rsid { get; set; }
        /// <summary>
        /// 老师ID
        /// </summary>
        public string TeacherSid { get; set; }
        /// <summary>
        /// 课节ID，为空时由云端分配
        /// </summary>
        public string LessionId { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 课时ID
        /// </summary>
        public string PointId { get; set; }
        /// <summary>
        /// 课时名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 上课开始时间
        /// </summary>
        public long StartTimeTicks { get; set; }
        /// <summary>
        /// 上课结束时间
        /// </summary>
        public long EndTimeTicks { get; set; }
        /// <summary>
        /// 教案名称
        /// </summary>
        public string TeachingPlanName { get; set; }
        /// <summary>
        /// 待上传的课件包文件
        /// </summary>
        public string WaitUploadFile { get; set; }
    }
}
