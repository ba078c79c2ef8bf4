/*
 * Entity for a file resource in a package: owner, name, description, path, content type, order,
 * creation time in seconds, page count, play progress and file type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TraceBoard.Models.Enums;
using TraceBoard.Core;

namespace TraceBoard.Models.Data
{
    public class Resource
    {
        [Key]
        public string ResourceId { get; set; }

        public string PackageId { get; set; }

        public bool IsRemote { get; set; }

        public string UserId { get; set; }

        public string ResourceName { get; set; }

        public string ResourceDescription { get; set; }
     
        public string Path { get; set; }

        public int ContentType { get; set; }

        /// <summary>
        /// The database assigns Order as an identity value on insert, so any value set in code
        /// before saving is not what is stored.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Order { get; set; }

        /// <summary>
        /// Has no ForeignKey attribute. Entity Framework links it by convention through the
        /// PackageId property above.
        /// </summary>
        public Package Package { get; set; }
        /// <summary>
        /// 创建时间(精度 秒)
        /// </summary>
        public long CreateUtcTime { get; set; }
        /// <summary>
        /// 页数
        /// </summary>
        public short Count { get; set; }
        /// <summary>
        /// 播放进度
        /// </summary>
        public long ElapsedTime { get; set; }

        /// <summary>
        /// pptx,doc
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        /// Always returns an empty string, whatever the resource's path or remote flag.
        /// </summary>
        public string GetUrl()
        {
            return "";
        }
    }
}
