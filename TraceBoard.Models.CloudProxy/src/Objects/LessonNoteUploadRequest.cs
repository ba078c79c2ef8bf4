using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 学生课堂笔记上传请求
    /// </summary>
    [Serializable]
    public class LessonNoteUploadRequest : StudentFileUploadRequest
    {
        public LessonNoteUploadRequest(string filePath) : base(filePath)
        {
        }

        public string FileName { get; set; }

        protected override string ItemName
        {
            get { return FileName; }
        }
    }
}
