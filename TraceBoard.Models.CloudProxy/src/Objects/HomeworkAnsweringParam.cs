/*
 * Holds the lesson, student and answer identifiers for one request; each is marked Required, so
 * DataAnnotations validation fails when any is null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class HomeworkAnsweringParam
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        [Required]
        public string rlessonid { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        [Required]
        public string rstuid { get; set; }

        /// <summary>
        /// 作答ID
        /// </summary>
        [Required]
        public string raid { get; set; }
    }
}
