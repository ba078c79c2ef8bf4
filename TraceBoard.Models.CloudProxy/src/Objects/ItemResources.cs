/*
 * Hold paged resource lists: SharedResourcesBase carries the page and row counters, and each list
 * class adds its own parray of items. SharedResourceItem extends SharedResourceItemBase with
 * per-item fields, and only these two item classes are marked Serializable.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class SharedResourcesBase
    {
        public int pcurrentpage { get; set; }

        public int pallpage { get; set; }

        public int pallrows { get; set; }

        public int peverypagerowsg { get; set; }
    }

    [Serializable]
    public class SharedResourceItemBase
    {

        /// <summary>
        /// Static, so one value is shared by all instances and is not part of any item's serialized
        /// state.
        /// </summary>
        public static string casAddr { get; set; }

        public string presid { get; set; }

        public string presname { get; set; }

        public int prestype { get; set; }

        public string pbk1 { get; set; }

        public string pbk2 { get; set; }

        public string pbk3 { get; set; }
    }

    public class SharedResources : SharedResourcesBase
    {
        /// <summary>
        /// Declared here rather than on the base, so SharedResourcesNew can reuse the paging
        /// counters with another item type.
        /// </summary>
        public List<SharedResourceItem> parray { get; set; }
    }

    [Serializable]
    public class SharedResourceItem : SharedResourceItemBase
    {

        public string porgname { get; set; }

        public string playAddress { get; set; }

        public string state { get; set; }

        public string presurl { get; set; }

        public string presimg { get; set; }

        public string pdesc { get; set; }

        public long psharetime { get; set; }

        public long presviewcount { get; set; }

        public long presdowncount { get; set; }

        public string ptbpdesc { get; set; }
    }

    #region add new and modify old
    /// <summary>
    /// Adds no members of its own.
    /// </summary>
    public class PrivateTeacherResources : SharedResources
    {
    }

    public class SharedResourcesNew : SharedResourcesBase
    {
        public List<SharedResourceItemNew> parray { get; set; }
    }

    #endregion
}
