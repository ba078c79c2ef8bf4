/*
 * Plain data holder with two settable properties: presurl, a string, and puploadtime, a long.
 */
using TraceBoard.Models.CloudProxy.Enums;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class ClassGroupItem
    {
        public string presurl { get; set; }
        public long puploadtime { get; set; }


    }
}
