/*
 * Entity for a package attached to a lesson: its type and name, page number, status, built-in
 * flag, send time in seconds, parent package and sort order.
 */
using TraceBoard.Models.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TraceBoard.Models.Data
{
    public class Package
    {
        public string LessionId { get; set; }

        /// <summary>
        /// This class has no [Key] attribute. By Entity Framework convention, PackageId, being
        /// named after the class, serves as the key.
        /// </summary>
        public string PackageId { get; set; }
        /// <summary>
        /// Guidance, Homework, Excercise, Note
        /// </summary>
        public string PackageType { get; set; }

        public string PackageName { get; set; }

        public int PageNumber { get; set; }

        /// <summary>
        /// A free string. PackageStatusType defines the values NotReady, Ready, NotExists, Error,
        /// Sent and Completed.
        /// </summary>
        public string Status { get; set; }

        public bool IsBuiltIn { get; set; }

        /// <summary>
        /// 发送时间（单位秒）
        /// </summary>
        public long SentUtcTime { get; set; }

        /// <summary>
        /// 父包Id
        /// </summary>
        public string ParentPackageID { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int Sort { get; set; }
        
        #region [Navigation Properties]
        /// <summary>
        /// Links the Lession navigation to LessionId.
        /// </summary>
        [ForeignKey("LessionId")]
        public Lession Lession { get; set; }
        #endregion
    }
}
