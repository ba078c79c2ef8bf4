using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 学生活动结果上传请求
    /// </summary>
    [Serializable]
    public class StudentActivityResultUploadRequest : StudentFileUploadRequest
    {
        public StudentActivityResultUploadRequest(string filePath) : base(filePath)
        {
        }

        public string PackageId { get; set; }

        protected override string ItemName
        {
            get { return PackageId; }
        }
    }
}
