using System;

namespace TraceBoard.Models.Objects
{
    public class StudentTimelyQuestion
    {
        /// <summary>
        /// 学生的Id
        /// </summary>
        public String rstudentid { get; set; }
        /// <summary>
        /// 问题的类型
        /// </summary>
        public Int32 rtype { get; set; }
    }
}
