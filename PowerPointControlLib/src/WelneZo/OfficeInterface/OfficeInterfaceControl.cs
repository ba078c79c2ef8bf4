namespace WelneZo.OfficeInterface
{
    /// <summary>
    /// 展示窗口的不同状态
    /// </summary>
    public enum ControlState
    {
        Normal,
        Hover
    }

    /// <summary>
    /// 更换指定信息
    /// </summary>
    /// <param name="selected"></param>
    public delegate void UpdateSummary(bool selected);
}
