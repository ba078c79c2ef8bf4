/*
 * Query parameters for fetching questions. Only rteachid is marked [Required]; any int field left
 * unset is serialized as 0.
 */
using System.Runtime;
using System.ComponentModel.DataAnnotations;
using TraceBoard.Models.CloudProxy.Enums;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class QuestionRequestParam
    {
        [Required]
        /// <summary>
        /// 教师id
        /// </summary>
        public string rteachid { get; set; }
        /// <summary>
        /// 学科类型
        /// </summary>
        public QuestionType rqatype { get; set; }
        /// <summary>
        /// 关键词
        /// </summary>
        public string rkeyword { get; set; }
        /// <summary>
        /// 第几页
        /// </summary>
        public int rcurrentpage { get; set; }
        /// <summary>
        /// No Range attribute applies here, so a value of 0 passes validation unchanged.
        /// </summary>
        public int reverypagerows { get; set; }
    }
}
