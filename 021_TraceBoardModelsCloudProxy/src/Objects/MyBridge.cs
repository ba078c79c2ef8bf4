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
    /// 学生结果集对象集合
    /// </summary>
    public class ClassStudents
    {
        /// <summary>
        /// 学生集合
        /// </summary>
        public List<ClassStudentInfo> parray { get; set; }
    }

    /// <summary>
    /// 班级学生资源对象
    /// </summary>
    [Serializable]
    public class ClassStudentInfo
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        public string psid { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string pname { get; set; }

        /// <summary>
        /// 学生登录名
        /// </summary>
        public string plgn { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string psex { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string pimg { get; set; }

        /// <summary>
        /// 留言，签名
        /// </summary>
        public string psay { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public string pomtto { get; set; }

        /// <summary>
        /// 学生编号
        /// </summary>
        public string psite { get; set; }

        /// <summary>
        /// 预备
        /// </summary>
        public string pbk1 { get; set; }

        /// <summary>
        /// 预备
        /// </summary>
        public string pbk2 { get; set; }

        /// <summary>
        /// 预备
        /// </summary>
        public string pbk3 { get; set; }

        /// <summary>
        /// 学号
        /// </summary>
        public string piinum { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string ppwdmd5 { get; set; }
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
