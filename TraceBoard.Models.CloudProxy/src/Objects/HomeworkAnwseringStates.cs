/*
 * Holds a pallrows count, the plessonid and paid strings, and a list of HomeworkItem entries;
 * GuidanceHomeworkAnwseringStates has the same count and list but lacks the two ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class HomeworkAnwseringStates
    {
        public int pallrows { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public string plessonid { get; set; }

        /// <summary>
        /// 答题卡ID（只传入最新的ID）
        /// </summary>
        public string paid { get; set; }

        public List<HomeworkItem> parray { get; set; }
    }
}
