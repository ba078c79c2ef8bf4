/*
 * ResourceItem extended with four strings: psid, pstuid, pstuname and pclassid.
 */
namespace TraceBoard.Models.Objects.Cloud
{
    public class GuidanceResourceItem:ResourceItem
    {
        public string psid { get; set; }
        public string pstuid { get; set; }
        public string pstuname { get; set; }
        public string pclassid { get; set; }
    }
}
