using PowerPointControlLib;

namespace WelneZo
{
    /// <summary>
    /// 生成新幻灯片缩略图的时候对外触发的一个事件
    /// </summary>
    /// <param name="index">要生成的幻灯片缩略图索引</param>
    /// <param name="amount">总计的幻灯片数量</param>
    public delegate void ProgressRateChangedHandel(int index, int amount);
}
