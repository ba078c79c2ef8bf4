using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using TraceBoard.Models.Objects.Cloud;
using WelneZo.BeginClassLib;

namespace WelneZo {
    public class PrepareLessonsInfoEntity {
        /// <summary>
        /// 云端服务 IP地址
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// HTTP端口
        /// </summary>
        public string httpport { get; set; }
        /// <summary>
        /// Socket端口
        /// </summary>
        public string socketport { get; set; }
        /// <summary>
        /// 资源URL
        /// </summary>
        public string resurl { get; set; }
        /// <summary>
        /// UUID编号
        /// </summary>
        public string uuname { get; set; }
        /// <summary>
        /// 课程信息
        /// </summary>
        public PLCourseInfo coursejson { get; set; }
        /// <summary>
        /// 当前登录的用户信息
        /// </summary>
        public PLUserLgnInfo userlgnjson { get; set; }
        /// <summary>
        /// 学生信息
        /// </summary>
        public List<ClassStudentInfo> pstudents { get; set; }
        /// <summary>
        /// 小组信息
        /// </summary>
        public List<ClassGroupItem> pgroups { get; set; }

        

        /// <summary>
        /// 创建一个当前 PrepareLessonsInfoEntity 类型的实例
        /// </summary>
        /// <param name="jsonDatas"></param>
        /// <returns></returns>
        public static PrepareLessonsInfoEntity CreateInstance(string jsonDatas) {
            PrepareLessonsInfoEntity info = null;
            try {
                JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                info = jsonSerializer.Deserialize<PrepareLessonsInfoEntity>(jsonDatas);
            }
            catch { }
            return info;
        }

    }
}
