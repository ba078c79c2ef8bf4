using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 拷屏点信息
    /// </summary>
    public class UpdatePointParam
    {
        /// <summary>
        /// 课节ID
        /// </summary>
        [Required]
        public string rlessonid { get; set; }

        /// <summary>
        /// 拷屏点ID
        /// </summary>
        [Required]
        public string rpointid { get; set; }

        /// <summary>
        /// 拷屏点名称
        /// </summary>
        [Required]
        public string rpointname { get; set; }
    }

    public class KPidParam
    {
        [Required]
        public string rkpid { get; set; }
    }

    /// <summary>
    /// 课节ID参数对象
    /// </summary>
    public class LessonIdParam
    {
        /// <summary>
        /// 课节ID
        /// </summary>
        [Required]
        public string rlessonid { get; set; }
    }

    /// <summary>
    /// 学生拷屏资源
    /// </summary>
    public class StudentResource : ResourceItem
    {
        /// <summary>
        /// 学生课程ID
        /// </summary>
        public string psid { get; set; }

        public string pstuid { get; set; }

        public string pstuname { get; set; }

        /// <summary>
        /// 班级课程ID
        /// </summary>
        public string pclassid { get; set; }
    }
}
