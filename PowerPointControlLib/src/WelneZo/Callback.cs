namespace WelneZo
{
    /// <summary>
    /// 回调
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// 生成新的缩略图时
    /// </summary>
    /// <param name="img"></param>
    public delegate void NewThumbnail(System.Drawing.Image img);
}
