using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 学生考试答案上传请求
    /// </summary>
    [Serializable]
    public class ExaminationUploadRequest : StudentFileUploadRequest
    {
        public ExaminationUploadRequest(string filePath) : base(filePath)
        {
        }

        public string PackageId { get; set; }

        protected override string ItemName
        {
            get { return PackageId; }
        }
    }
}
