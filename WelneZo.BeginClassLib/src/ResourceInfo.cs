namespace WelneZo
{
    /// <summary>
    /// 资源信息
    /// </summary>
    public class ResourceItem
    {
        /// <summary>
        /// 文件说明
        /// </summary>
        public string pfiledesc { get; set; }
        /// <summary>
        /// 文件原始名称
        /// </summary>
        public string pfileorgname { get; set; }
        /// <summary>
        /// 文件服务器名称
        /// </summary>
        public string pfilename { get; set; }
        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string pfilext { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long psize { get; set; }
        /// <summary>
        /// 文件URL
        /// </summary>
        public string pfileurl { get; set; }
        /// <summary>
        /// 文件创建时间
        /// </summary>
        public long pcreatetime { get; set; }
        /// <summary>
        /// 预留1
        /// </summary>
        public string pbk1 { get; set; }       
        /// <summary>
        /// 预留2
        /// </summary>
        public string pbk2 { get; set; }
        /// <summary>
        /// 预留3
        /// </summary>
        public string pbk3 { get; set; }
        /// <summary>
        /// 预留4
        /// </summary>
        public string pbk4 { get; set; }
    }

    /// <summary>
    /// 学生资源
    /// </summary>
    public class StudentResource : ResourceItem
    {
        /// <summary>
        /// 课堂内SID
        /// </summary>
        public string psid { get; set; }
        /// <summary>
        /// 学生ID
        /// </summary>
        public string pstuid { get; set; }
        /// <summary>
        /// 学生姓名
        /// </summary>
        public string pstuname { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string pclassid { get; set; }

    }

}
