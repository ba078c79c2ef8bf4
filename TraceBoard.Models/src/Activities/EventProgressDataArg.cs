/*
 * Upload progress data: total, completed, failed and blocked counts, plus the id of a lesson whose
 * uploads are all finished.
 */
using System;

namespace TraceBoard.Models.Activities
{
    public class EventProgressDataArg : EventArgs
    {
        public int Total { get; set; }

        public int Completed { get; set; }

        public int Failed { get; set; }

        public int Blocked { get; set; }

        /// <summary>
        /// 全部上传完成的课堂（其余进度为空）
        /// </summary>
        public string LessionID { get; set; }
    }
}
