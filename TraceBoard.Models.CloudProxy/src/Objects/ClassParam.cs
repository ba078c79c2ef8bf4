/*
 * Parameters naming one class; validation rejects a null or empty rclassid.
 */
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class ClassParam
    {
        [Required]
        /// <summary>
        /// 班级id
        /// </summary>
        public string rclassid { get; set; }
    }
}
