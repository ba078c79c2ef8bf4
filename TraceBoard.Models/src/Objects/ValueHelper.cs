using System;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 学生表扬互动对象
    /// </summary>
    [Serializable]
    public class Praise
    {
        /// <summary>
        /// 学生唯一标识
        /// </summary>
        public string pstudentid { get; set; }
        /// <summary>
        /// 表扬强度(取值范围-10～10)
        /// </summary>
        public int pmark { get; set; }
    }

    /// <summary>
    /// 学生表扬列表的数据
    /// </summary>
    [Serializable]
    public class PriseRankListData
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentID { get; set; }

        /// <summary>
        /// 学生名称
        /// </summary>
        public string StudentName { get; set; }

        /// <summary>
        /// 表扬数量
        /// </summary>
        public int PriseCount { get; set; }

        /// <summary>
        /// 名次
        /// </summary>
        public int Ranking { get; set; }

        /// <summary>
        /// 照片路径
        /// </summary>
        public string PhotoUrl { get; set; }
    }
}
