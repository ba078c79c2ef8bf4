using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class HomeworkParam
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        [Required]
        public string rlessonid { get; set; }

        /// <summary>
        /// 课件ID
        /// </summary>
        [Required]
        public string rcourseid { get; set; }

        /// <summary>
        /// 课堂ID
        /// </summary>
        [Required]
        public string rclassid { get; set; }

        /// <summary>
        /// 上一次获取作业的最大此申
        /// </summary>
        public int range { get; set; }
    }
}
