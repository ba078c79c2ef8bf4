/*
 * Adds the string fields psid, pstuid, pstuname and pclassid to the members of ResourceItem.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class HomeworkResourceItem : ResourceItem
    {
        public String psid { get; set; }
        public String pstuid { get; set; }
        public String pstuname { get; set; }
        public String pclassid { get; set; }
    }
}
