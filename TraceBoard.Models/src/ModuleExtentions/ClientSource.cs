/*
 * Identifies which kind of client a message came from, using bit flags.
 */
using System;

namespace TraceBoard.Models.ModuleExtentions
{
    /// <summary>
    /// Each member is a distinct bit, so values combine: WelneZo | PadClient gives 6. Unknown is 0,
    /// meaning no bits set.
    /// </summary>
    [Flags]
    public enum ClientSource
    {
        Unknown = 0,
        //源客户端为电子白板
        WelneZo = 2,
        //源客户端为课堂助手
        PadClient = 4,
        //源客户端为旁听应用
        WatchingClient = 16
    }
}
