/*
 * Plain property classes: ResourceItem holds one file's names, extension, size, URL, creation time
 * and the spare pbk fields, and LessionResource groups a list of items under one plessonid.
 */
using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class ResourceItem
    {
        public string pfiledesc { get; set; }

        public string pfileorgname { get; set; }

        public string pfilename { get; set; }

        public string pfilext { get; set; }

        public long psize { get; set; }

        public string pfileurl { get; set; }

        public long pcreatetime { get; set; }

        public string pbk1 { get; set; }

        public string pbk2 { get; set; }

        public string pbk3 { get; set; }

        public string pbk4 { get; set; }
    }

    /// <summary>
    /// Generic over the item type, so this wrapper is not tied to ResourceItem.
    /// </summary>
    public class LessionResource<T>
    {

        public string plessonid { get; set; }

        public List<T> parray { get; set; }
    }
}
