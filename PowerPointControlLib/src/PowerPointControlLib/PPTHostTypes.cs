namespace PowerPointControlLib
{
    /// <summary>
    /// 演示文稿的类型
    /// </summary>
    public enum PPTHostTypes
    {
        /// <summary>
        /// Microsoft Office自带的演示文稿软件
        /// </summary>
        PowerPointOffice = 0,

        /// <summary>
        /// WPS自带的演示文稿软件
        /// </summary>
        PowerPointWPS = 1,

        /// <summary>
        /// 未能识别的演示文稿软件
        /// </summary>
        Unknown = 2
    }
}
