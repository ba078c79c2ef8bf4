using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects.Cloud
{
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

        /// <summary>
        /// 答题器编号
        /// </summary>
        public string pmcode { get; set; }
    }
}
