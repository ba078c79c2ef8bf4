namespace TraceBoard.Models.CloudProxy
{
    /// <summary>
    /// 一节待上传的课堂
    /// </summary>
    public class LessionData
    {
        /// <summary>
        /// 云端课堂ID
        /// </summary>
        public string LessionID { get; set; }

        /// <summary>
        /// 课程名加课时名
        /// </summary>
        public string LessionName { get; set; }

        /// <summary>
        /// 课堂目录（D-...）
        /// </summary>
        public string LessionDir { get; set; }

        /// <summary>
        /// 课堂目录中的系统信息
        /// </summary>
        public string OSData { get; set; }
    }
}
