/*
 * Wraps a single psid string, the same property name GuidanceResourceItem uses.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    public class SidData
    {
        public string psid { get; set; }
    }
}
