/*
 * Extends ResourceItem, so it carries the inherited members plus four strings: psid, pstuid,
 * pstuname and pclassid.
 */
using TraceBoard.Models.CloudProxy.Enums;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class GuidanceResourceItem : ResourceItem
    {
        public string psid { get; set; }

        public string pstuid { get; set; }

        public string pstuname { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string pclassid { get; set; }
    }
}
