using System.IO;
using System.Linq;
using TraceBoard.Models.CloudProxy;
using TraceBoard.Models.CloudProxy.Enums;
using TraceBoard.Models.CloudProxy.Objects;
using Xunit;
using CloudResourceType = TraceBoard.Models.Enums.CloudResourceType;
using FileUploadStatusObject = TraceBoard.Models.Objects.FileUploadStatusObject;

namespace TraceBoard.Tests.Cloud
{
    /// <summary>
    /// The TCP upload (TraceBoard.Models.CloudProxy's FileRequest and upload requests) against the stand-in.
    /// </summary>
    [Collection("Cloud")]
    public class CloudUploadTests
    {
        private readonly CloudFixture cloud;

        public CloudUploadTests(CloudFixture cloud)
        {
            this.cloud = cloud;
        }

        private FileUploadRequestReturn Upload(IFileRequestData request, UploadFileReturnType expectedEnd = UploadFileReturnType.UploadSucceed)
        {
            using (IFileRequest upload = CloudProxyUtility.Instance.CreateFileRequest("127.0.0.1", cloud.Server.TcpPort))
            {
                FileUploadRequestReturn header = upload.SendRequest(request);
                if (header.ReturnType == UploadFileReturnType.ValidationSucceed)
                    Assert.Equal(expectedEnd, upload.Upload(request.GetStream()).ReturnType);
                return header;
            }
        }

        private string WriteFile(string name, byte[] bytes)
        {
            string path = Path.Combine(cloud.DataDir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void NoteUpload_SendsHeaderThenBytes_AndTheCloudKeepsTheFile()
        {
            byte[] bytes = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            var request = new LessonNoteUploadRequest(WriteFile("note-source.png", bytes))
            {
                Command = (int)CloudRequestCommandType.StudentUploadNote,
                SessionId = cloud.Sid,
                SID = "stu-1",
                LessionId = "lesson-note",
                FileName = "note.png",
            };

            FileUploadRequestReturn header = Upload(request);

            Assert.Equal(UploadFileReturnType.ValidationSucceed, header.ReturnType);
            Assert.Equal("note", header.FileName);
            Assert.Equal("png", header.FileExtensionName);
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(cloud.DataDir, "uploads", "lesson-note", "note.png")));
        }

        [Fact]
        public void ProbeUpload_Resumed_AppendsToThePartTheCloudReports()
        {
            var request = new StudentProbeResultUploadRequest(WriteFile("probe-part1", new byte[] { 1, 2, 3 }))
            {
                Command = (int)CloudRequestCommandType.StudentUploadProbeResult,
                SessionId = cloud.Sid,
                UploadMethod = CloudUploadMethod.CreateNew,
                ProbeType = ProbeType.Common,
                SID = "stu-2",
                LessionId = "lesson-probe",
                PackageId = "probe.zip",
            };
            Upload(request);
            var status = cloud.Activity.CheckFileUploadStatus(cloud.Sid, new FileUploadStatusObject
            {
                rfiletype = CloudResourceType.Student_Probe,
                rfilename = "probe",
                rfilext = "zip",
                rfilesize = 5,
                rlessonid = "lesson-probe",
            });
            Assert.Equal(3, status.psize);
            Assert.Equal(1, status.pfilestat);

            request.FilePath = WriteFile("probe-part2", new byte[] { 4, 5 });
            request.UploadMethod = CloudUploadMethod.Resume;
            Upload(request);

            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(Path.Combine(cloud.DataDir, "uploads", "lesson-probe", "probe.zip")));
        }

        [Fact]
        public void Upload_WithASessionTheCloudNeverGaveOut_IsRefusedAtTheHeader()
        {
            var request = new ExaminationUploadRequest(WriteFile("exam-source", new byte[] { 7 }))
            {
                Command = (int)CloudRequestCommandType.StudentUploadExaminationAnswer,
                SessionId = "forged",
                SID = "stu-1",
                LessionId = "lesson-exam",
                PackageId = "exam.json",
            };

            Assert.Equal(UploadFileReturnType.ErrorSID, Upload(request).ReturnType);
            Assert.False(File.Exists(Path.Combine(cloud.DataDir, "uploads", "lesson-exam", "exam.json")));
        }
    }
}
