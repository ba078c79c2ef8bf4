using System;

namespace PowerPointControlLib.PowerPointManage
{
    /// <summary>
    /// 幻灯片播放完毕
    /// </summary>
    public delegate void PresentationSlideShowEnd(object sender, System.EventArgs e);

    /// <summary>
    /// 幻灯片窗口句柄发生变化时
    /// </summary>
    public delegate void PresentationWinHandleChange(object sender, System.EventArgs e);
}
