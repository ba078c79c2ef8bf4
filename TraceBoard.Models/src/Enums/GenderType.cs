namespace TraceBoard.Models.Enums
{
    public enum GenderType
    {
        /// <summary>
        /// 男生
        /// </summary>
        Male = 1,

        /// <summary>
        /// 女生
        /// </summary>
        Female = 2,

        /// <summary>
        /// 其他
        /// </summary>
        Other = 3
    }
}
