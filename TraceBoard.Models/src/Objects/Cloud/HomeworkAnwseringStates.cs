using System.Collections.Generic;

namespace TraceBoard.Models.Objects.Cloud
{
    public class HomeworkAnwseringStates
    {
        /// <summary>
        /// 返回的记录条数（无意义）
        /// </summary>
        public int pallrows { get; set; }
        /// <summary>
        /// 课程id
        /// </summary>
        public string plessonid { get; set; }
        /// <summary>
        /// 作业id
        /// </summary>
        public string paid { get; set; }
        /// <summary>
        /// 作业上传状态列表
        /// </summary>
        public List<HomeworkItem> parray { get; set; }
    }
}
