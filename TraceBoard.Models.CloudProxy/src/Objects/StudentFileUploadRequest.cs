using System;
using System.IO;
using System.Text;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 学生文件上传请求（笔记、活动结果、考试答案）：请求头与 StudentProbeResultUploadRequest 相同，只是没有探究类型
    /// 命令号、会话ID、上传方式、课堂ID、学生ID、文件名或包ID、备用、文件大小
    /// </summary>
    [Serializable]
    public abstract class StudentFileUploadRequest : IFileRequestData
    {
        [NonSerialized]
        private Stream fs;
        public int Command { get; set; }
        public string SessionId { get; set; }
        public CloudUploadMethod UploadMethod { get; set; }
        public string LessionId { get; set; }
        public string SID { get; set; }
        public string Back { get; set; }
        public long FileSize { get; set; }
        public string FilePath { get; set; }

        protected StudentFileUploadRequest(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// 请求头中学生ID之后的名称
        /// </summary>
        protected abstract string ItemName { get; }

        public byte[] RequestHeader()
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(CloudConvertor.ToBytes<Int32>(Command));
                WriteText(bw, SessionId);
                bw.Write(CloudConvertor.ToBytes<Int16>((Int16)UploadMethod));
                WriteText(bw, LessionId);
                WriteText(bw, SID);
                WriteText(bw, ItemName);
                WriteText(bw, Back ?? "");
                fs = File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                FileSize = fs.Length;
                bw.Write(CloudConvertor.ToBytes<Int64>(FileSize));
                bw.Close();
                return ms.ToArray();
            }
        }

        public Stream GetStream()
        {
            return fs;
        }

        private static void WriteText(BinaryWriter bw, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            bw.Write(CloudConvertor.ToBytes<Int16>((Int16)bytes.Length));
            bw.Write(bytes);
        }
    }
}
