namespace TraceBoard.Models.Objects
{
    public class ClassInfo
    {
        /// <summary>
        /// 地衣端Ip
        /// </summary>
        public string serverip { get; set; }
        /// <summary>
        /// 编码码
        /// </summary>
        public string codeurl { get; set; }
        /// <summary>
        /// 地衣端版本号
        /// </summary>
        public string classver { get; set; }
    }
}
