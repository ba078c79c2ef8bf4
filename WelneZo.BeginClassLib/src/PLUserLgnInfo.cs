using System.Collections.Generic;
using WelneZo;

namespace WelneZo
{
    public class PLUserLgnInfo
    {
        /// <summary>
        /// 验证码，需要验证码的时候传入
        /// </summary>
        public string ivercode { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string puserid { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string prealname { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        public string plgnname { get; set; }

        /// <summary>
        /// 区域名，就是区名
        /// </summary>
        public string pareaname { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string piinum { get; set; }

        /// <summary>
        /// 密码，加密后的
        /// </summary>
        public string ppwdmd5 { get; set; }

        /// <summary>
        /// 阶段ID
        /// </summary>
        public string stageid { get; set; }

        /// <summary>
        /// 人数，主要是待上课的学生个数
        /// </summary>
        public string pstucount { get; set; }

        /// <summary>
        /// 区域ID
        /// </summary>
        public string pareaid { get; set; }

        /// <summary>
        /// 学校名，主要用在上课作业，上课界面不需要这个，学校是从对应班级取的
        /// </summary>
        public string pschoolname { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        public string pschoolid { get; set; }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string pcityname { get; set; }

        /// <summary>
        /// 城市ID
        /// </summary>
        public string pcityid { get; set; }

        /// <summary>
        /// 班级名字，不需要这个，真正用在上课的课堂中是从对应的某班级中取的
        /// </summary>
        public string pclassname { get; set; }

        /// <summary>
        /// 班级ID，需要传这个，课堂上必须要有这个ID
        /// </summary>
        public string pclassid { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string pmotto { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string psay { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string ptech { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string pbk1 { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string pbk2 { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string pbk3 { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string pbk4 { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string pbk5 { get; set; }

        /// <summary>
        /// 待上课的数据，这个需要上课的任务内容
        /// </summary>
        public List<Tb5CourseInfo> parraywait { get; set; }
    }
}
