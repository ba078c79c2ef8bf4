using System;

namespace PowerPointControlLib
{
    /// <summary>
    /// 打印每张幻灯片时，用来不停的报告最新打印幻灯片的索引和缩略图的存储地址。
    /// </summary>
    /// <param name="sender" type="System.Object">
    /// <para>
    /// 触发此事件的对象。
    /// </para>
    /// </param>
    /// <param name="currentIndex" type="System.Int32">
    /// <para>
    /// 最近处理好的幻灯片的幻灯片号。
    /// </para>
    /// </param>
    /// <param name="totalCount" type="System.Int32">
    /// <para>
    /// 幻灯片最大页码数（也即LastSlideNum属性值）。
    /// </para>
    /// </param>
    /// <param name="currentImagePath" type="System.String">
    /// <para>
    /// 最近生成的幻灯片的路径。
    /// </para>
    /// </param>
    public delegate void SlidePrintOutProgressEventHandler(object sender, int currentIndex, int totalCount, string currentImagePath);
}
