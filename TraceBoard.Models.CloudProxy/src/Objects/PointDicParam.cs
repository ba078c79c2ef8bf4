using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 双向细目表参数
    /// </summary>
    public class PointDicParam
    {
        /// <summary>
        /// 学段ID
        /// </summary>
        [Required]
        public string rlevelid { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        [Required]
        public string rsubjectid { get; set; }

        /// <summary>
        /// 教材ID
        /// </summary>
        [Required]
        public string rtermid { get; set; }

        /// <summary>
        /// 教材版本ID
        /// </summary>
        [Required]
        public string rverid { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        [Required]
        public string rschoolid { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        [Required]
        public string rclassid { get; set; }
    }
}
