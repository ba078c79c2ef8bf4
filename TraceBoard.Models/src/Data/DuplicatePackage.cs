/*
 * Entity for a duplicated package, with its lesson, parent package, type, name and send time in
 * seconds.
 */
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.Data
{
    public class DuplicatePackage
    {
        public string LessionId { get; set; }

        /// <summary>
        /// PackageId is the key, so each package id holds at most one duplicate record.
        /// </summary>
        [Key]
        public string PackageId { get; set; }

        public string ParentPackageId { get; set; }

        public string PackageType { get; set; }

        public string PackageName { get; set; }
        /// <summary>
        /// 发送时间（单位秒）
        /// </summary>
        public long SentUtcTime { get; set; }
    }
}
