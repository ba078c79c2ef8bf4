using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// 试卷统计：各试题的回答情况
    /// </summary>
    [Serializable]
    public class ExamintionStatistics
    {
        public List<ExaminationQuestion> phomework { get; set; }
    }
}
