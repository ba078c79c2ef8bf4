using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 小组内探针发放的内容包
    /// </summary>
    [Serializable]
    public class GroupProbe
    {
        /// <summary>
        /// 探针编号
        /// </summary>
        public string pprobeid { get; set; }

        /// <summary>
        /// 探针名称
        /// </summary>
        public string pprobename { get; set; }

        /// <summary>
        /// 探针图形集合
        /// </summary>
        public List<ProbeContent> pprobe { get; set; }

        /// <summary>
        /// 探针组内成员
        /// </summary>
        public List<GroupTeammate> pteam { get; set; }

        /// <summary>
        /// 探针结果上传地址
        /// </summary>
        [JsonIgnore]
        public string ProbeResultUrl { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public GroupProbe()
        {
            this.pteam = new List<GroupTeammate>();
            this.pprobe = new List<ProbeContent>();
        }
    }

    /// <summary>
    /// 探针组内成员
    /// </summary>
    [Serializable]
    public class GroupTeammate
    {
        /// <summary>
        /// 学生唯一标识
        /// </summary>
        public string pstudentid { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string pname { get; set; }

        /// <summary>
        /// 学生IP
        /// </summary>
        public string pip { get; set; }

        /// <summary>
        /// 学生性别
        /// </summary>
        public int pstudentgender { get; set; }

        /// <summary>
        /// 小组唯一标识
        /// </summary>
        public string pgroup { get; set; }

        /// <summary>
        /// 用户Id、姓名、类型
        /// </summary>
        public string puserid { get; set; }
        public string pusername { get; set; }
        public int pusertype { get; set; }

        /// <summary>
        /// 小组Id、名称
        /// </summary>
        public string pgroupid { get; set; }
        public string pgroupname { get; set; }

        /// <summary>
        /// 密码（MD5）、学号、学生姓名、班级名称
        /// </summary>
        public string pencryptpassword { get; set; }
        public string pstudentnumber { get; set; }
        public string pstudentname { get; set; }
        public string pclassname { get; set; }
    }

    /// <summary>
    /// 分享探针内容的结果对象
    /// </summary>
    public class GroupShareResult
    {
        /// <summary>
        /// 小组唯一标识
        /// </summary>
        public string groupid { get; set; }

        /// <summary>
        /// 任务（探针）唯一标识
        /// </summary>
        public string taskid { get; set; }

        /// <summary>
        /// 资源URL
        /// </summary>
        public string pathurl { get; set; }
    }
}
