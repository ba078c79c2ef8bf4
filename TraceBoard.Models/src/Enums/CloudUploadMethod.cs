namespace TraceBoard.Models.Enums
{
    public enum CloudUploadMethod : short
    {
        /// <summary>
        /// 再次创建资源
        /// </summary>
        CreateNew = 0,

        /// <summary>
        /// 恢复之前的资源上传
        /// </summary>
        Resume,

        /// <summary>
        /// 重新上传当前资源
        /// </summary>
        Override
    }
}
