using System;

namespace TraceBoard.Models.Objects
{
    //离线方式下的学生信息和状态包
    [Serializable]
    public partial class OfflineStudentState
    {
        //学生唯一标识
        public string pstudentid { get; set; }
        //学生姓名
        public string pstudentname { get; set; }
        //学生IP地址
        public string pip { get; set; }
        //学生在线状态
        public int plogin { get; set; }
        //学生获得表扬数量
        public int ppraisecount { get; set; }

        //小组号GUID
        public string pgroup { get; set; }
        //小组名
        public string pgroupname { get; set; }
    }
}
