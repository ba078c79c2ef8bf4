/*
 * UserInfo holds a user's identity, area, city, school and class, motto and signature, a UserType,
 * five spare fields, arrays of waiting and finished lessons, and a page url and count.
 * StudentUserInfo copies every base property from an existing UserInfo and adds lesson, course and
 * teacher-name fields. TeacherUserInfo adds nothing.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class UserInfo
    {
        public string puserid { get; set; }//用户ID
        public string prealname { get; set; }//用户真实姓名
        public string plgnname { get; set; }//用户登录名
        public string pareaname { get; set; }//用户地区
        public string pareaid { get; set; }//用户地区的ID
        public string pschoolname { get; set; }//学校名称
        public string pschoolid { get; set; }//学校名称ID
        public string pcityname { get; set; }//城市名称
        public string pcityid { get; set; }//城市名称ID
        public string pclassname { get; set; }//班级名称
        public string pclassid { get; set; }//班级ID
        public string pmotto { get; set; }//座右铭内容
        public string psay { get; set; }//个人签名内容
        public UserType ptech { get; set; }
        public string pbk1 { get; set; }//备用
        public string pbk2 { get; set; }//备用
        public string pbk3 { get; set; }//备用
        public string pbk4 { get; set; }//备用
        public string pbk5 { get; set; }//备用
        public LessionWait[] parraywait { get; set; }
        public LessionFinished[] parrayfinish { get; set; }
        public string ppageurl { get; set; }
        public int ppagecount { get; set; }
    }

    public class StudentUserInfo : UserInfo
    {
        /// <summary>
        /// This copy is shallow. The parraywait and parrayfinish arrays are assigned by reference,
        /// so both objects share the same arrays, and element changes show through either one.
        /// Passing a null userInfo throws NullReferenceException. The four student-only fields
        /// start as null.
        /// </summary>
        public StudentUserInfo(UserInfo userInfo)
        {
            puserid = userInfo.puserid;
            prealname = userInfo.prealname;
            plgnname = userInfo.plgnname;
            pareaname = userInfo.pareaname;
            pareaid = userInfo.pareaid;
            pschoolname = userInfo.pschoolname;
            pschoolid = userInfo.pschoolid;
            pcityname = userInfo.pcityname;
            pcityid = userInfo.pcityid;
            pclassname = userInfo.pclassname;
            pclassid = userInfo.pclassid;
            pmotto = userInfo.pmotto;
            psay = userInfo.psay;
            ptech = userInfo.ptech;
            pbk1 = userInfo.pbk1;
            pbk2 = userInfo.pbk2;
            pbk3 = userInfo.pbk3;
            pbk4 = userInfo.pbk4;
            pbk5 = userInfo.pbk5;
            parraywait = userInfo.parraywait;
            parrayfinish = userInfo.parrayfinish;
            ppageurl = userInfo.ppageurl;
            ppagecount = userInfo.ppagecount;
        }

        public string plessionid { get; set; }//备用 课程ID
        public string pcoursename { get; set; }//备用 课程名称
        public string pcourseid { get; set; }//备用 课节ID
        public string pteachername { get; set; }//教师名称

    }

    /// <summary>
    /// TeacherUserInfo declares no members and only has the parameterless constructor. Unlike
    /// StudentUserInfo, it cannot be built from an existing UserInfo, so its fields must be set one
    /// by one.
    /// </summary>
    public class TeacherUserInfo : UserInfo
    {

    }
}
