using ExamStatisServer.Objects.RequestData;
using Newtonsoft.Json;
using ExamStatisServer.Request.RequestData;
using ExamStatisServer.Request.Model;

namespace ExamStatisServer.Objects.RequestData
{
    public enum StatusType
    {
        /// <summary>
        /// 发送考试
        /// </summary>
        Send = 1,
        /// <summary>
        /// 下一题
        /// </summary>
        Next = 2,
        /// <summary>
        /// 上一题
        /// </summary>
        Prev = 3,
        /// <summary>
        /// 下课（批阅试卷）
        /// </summary>
        Handin = 4,
        /// <summary>
        /// 汇总
        /// </summary>
        Collect = 5,
        /// <summary>
        /// 学生提交
        /// </summary>
        StudentSubmit = 6,
    }


}
