using System;
using System.Runtime;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class PrisingParam
    {
        [Required]
        /// <summary>
        /// 教案ID
        /// </summary>
        public string rlessonid { get; set; }
        /// <summary>
        /// 学生ID
        /// </summary>
        [Required]
        public string rstuid { get; set; }
        /// <summary>
        /// 学生姓名
        /// </summary>
        [Required]
        public string rstuname { get; set; }
        /// <summary>
        /// 本次得分，自动获得赞一次
        /// </summary>
        public int rfreq { get; set; }
        /// <summary>
        /// 本题正确率,0-100
        /// </summary>
        [Range(0, 100)]
        public int rcent { get; set; }
    }
}
