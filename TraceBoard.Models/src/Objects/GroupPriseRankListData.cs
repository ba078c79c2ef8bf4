using System;
using System.Collections.Generic;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class GroupPriseRankListData
    {
        /// <summary>
        /// 分组编号
        /// </summary>
        public string GroupID { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        ///小组获的总表扬赞次数
        /// </summary>
        public int PriseCount { get; set; }

        /// <summary>
        /// 小组成员学生集合
        /// </summary>
        public List<User> Students { get; set; }
    }
}
