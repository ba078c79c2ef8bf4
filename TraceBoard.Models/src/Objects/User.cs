/*
 * Serializable user profile with ids and names for area, school, city and class, a UserType, five
 * reserved strings, a page url and count, and arrays of waiting and finished lessons.
 * StudentUserInfo copies every UserInfo property in its constructor and adds lesson, course and
 * teacher name fields, while TeacherUserInfo adds nothing.
 */
using System;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// SerializableAttribute is not inherited, so StudentUserInfo and TeacherUserInfo are not
    /// themselves marked serializable.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string puserid { get; set; }
        /// <summary>
        /// 用户真实姓名
        /// </summary>
        public string prealname { get; set; }
        /// <summary>
        /// 用户登录账户
        /// </summary>
        public string plgnname { get; set; }
        /// <summary>
        /// 用户所在区域名称
        /// </summary>
        public string pareaname { get; set; }
        /// <summary>
        /// 用户所在区域ID
        /// </summary>
        public string pareaid { get; set; }
        /// <summary>
        /// 用户所在学校名称
        /// </summary>
        public string pschoolname { get; set; }
        /// <summary>
        /// 用户所在学校ID
        /// </summary>
        public string pschoolid { get; set; }
        /// <summary>
        /// 用户所在城市名称
        /// </summary>
        public string pcityname { get; set; }
        /// <summary>
        /// 用户所在城市ID
        /// </summary>
        public string pcityid { get; set; }
        /// <summary>
        /// 用户所在班级名称
        /// </summary>
        public string pclassname { get; set; }
        /// <summary>
        /// 用户所在班级ID
        /// </summary>
        public string pclassid { get; set; }
        /// <summary>
        /// 用户座右铭
        /// </summary>
        public string pmotto { get; set; }
        /// <summary>
        /// 用户说
        /// </summary>
        public string psay { get; set; }
        /// <summary>
        /// 用户身份,学生1,老师2
        /// </summary>
        public UserType ptech { get; set; }
        /// <summary>
        /// 保留字
        /// </summary>
        public string pbk1 { get; set; }
        /// <summary>
        /// 保留字,学生状态
        /// </summary>
        public string pbk2 { get; set; }
        /// <summary>
        /// 保留字
        /// </summary>
        public string pbk3 { get; set; }
        /// <summary>
        /// 保留字
        /// </summary>
        public string pbk4 { get; set; }
        /// <summary>
        /// 保留字
        /// </summary>
        public string pbk5 { get; set; }
        /// <summary>
        /// 学生用户查看的当前课程开课信息
        /// </summary>
        public LessionWait[] parraywait { get; set; }
        /// <summary>
        /// 学生用户查看的以前课程开课信息
        /// </summary>
        public LessionFinished[] parrayfinish { get; set; }
        /// <summary>
        /// These two have no doc comment, but StudentUserInfo copies them like every other
        /// property.
        /// </summary>
        public string ppageurl { get; set; }
        public int ppagecount { get; set; }
    }

    /// <summary>
    /// Declaring only this constructor removes the parameterless one, so code that must create the
    /// type without a UserInfo, such as some serializers, cannot do so.
    /// </summary>
    public class StudentUserInfo : UserInfo
    {
        /// <summary>
        /// Copies the 23 UserInfo properties one by one; a property added to UserInfo needs a
        /// matching line here, or it stays at its default. A null userInfo throws
        /// NullReferenceException on the first read.
        /// </summary>
        public StudentUserInfo(UserInfo userInfo)
        {
            this.puserid = userInfo.puserid;
            this.prealname = userInfo.prealname;
            this.plgnname = userInfo.plgnname;
            this.pareaname = userInfo.pareaname;
            this.pareaid = userInfo.pareaid;
            this.pschoolname = userInfo.pschoolname;
            this.pschoolid = userInfo.pschoolid;
            this.pcityname = userInfo.pcityname;
            this.pcityid = userInfo.pcityid;
            this.pclassname = userInfo.pclassname;
            this.pclassid = userInfo.pclassid;
            this.pmotto = userInfo.pmotto;
            this.psay = userInfo.psay;
            this.ptech = userInfo.ptech;
            this.pbk1 = userInfo.pbk1;
            this.pbk2 = userInfo.pbk2;
            this.pbk3 = userInfo.pbk3;
            this.pbk4 = userInfo.pbk4;
            this.pbk5 = userInfo.pbk5;
            // Only the array references are copied, so a change to an element through one object
            // shows through the other.
            this.parraywait = userInfo.parraywait;
            this.parrayfinish = userInfo.parrayfinish;
            this.ppageurl = userInfo.ppageurl;
            this.ppagecount = userInfo.ppagecount;
        }
        /// <summary>
        /// The constructor does not set these student-only fields, so they stay null until
        /// assigned.
        /// </summary>
        public string plessionid { get; set; }


        public string pcoursename { get; set; }
        public string pcourseid { get; set; }
        public string pteachername { get; set; }
    }

    /// <summary>
    /// 老师
    /// </summary>
    public class TeacherUserInfo : UserInfo
    {
    }
}
