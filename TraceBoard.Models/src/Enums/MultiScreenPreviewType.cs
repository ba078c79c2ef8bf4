namespace TraceBoard.Models.Enums
{
    public enum MultiScreenPreviewType
    {
        /// <summary>
        /// 遥控
        /// </summary>
        CutScreen = 1,

        /// <summary>
        /// 预览
        /// </summary>
        Preview = 2
    }
}
