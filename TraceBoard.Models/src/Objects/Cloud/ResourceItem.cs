namespace TraceBoard.Models.Objects.Cloud
{
    public class ResourceItem
    {
        /// <summary>
        /// 资源描述
        /// </summary>
        public string pfiledesc { get; set; }
        /// <summary>
        /// 原文件名称
        /// </summary>
        public string pfileorgname { get; set; }
        /// <summary>
        /// 存储文件名称
        /// </summary>
        public string pfilename { get; set; }
        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string pfilext { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long psize { get; set; } = 0;
        /// <summary>
        /// 文件地址
        /// </summary>
        public string pfileurl { get; set; }
        /// <summary>
        /// 文件创建时间
        /// </summary>
        public long pcreatetime { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>
        public string pbk1 { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>
        public string pbk2 { get; set; }
        public string pbk3 { get; set; }
        public string pbk4 { get; set; }
    }
}
