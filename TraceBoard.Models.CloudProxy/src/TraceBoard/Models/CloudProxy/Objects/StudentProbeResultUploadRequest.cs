/*
 * Serializes an upload request into a binary header and exposes the file to be sent as a stream.
 * RequestHeader writes the command, length-prefixed UTF-8 strings and Int16 enum codes. It then
 * opens the file at FilePath and appends the file's size. That call also stores the open stream,
 * so GetStream returns null until RequestHeader has run.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using TraceBoard.Models.CloudProxy.Enums;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class StudentProbeResultUploadRequest:  IFileRequestData
    {
        /// <summary>
        /// Excluded from serialization; set only by RequestHeader and returned by GetStream.
        /// </summary>
        [NonSerialized]
        private Stream fs;
        public int Command { get; set; }
        public string SessionId { get; set; }
        public CloudUploadMethod UploadMethod { get; set; }
        public ProbeType ProbeType { get; set; }
        public string LessionId { get; set; }
        public string SID { get; set; }
        public string PackageId { get; set; }
        public string Back { get; set; }
        public long FileSize { get; set; }
        public string FilePath { get; set; }
        public StudentProbeResultUploadRequest(string filePath)
        {
            FilePath = filePath;
        }
        public byte[] RequestHeader()
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                // Each string below is written as an Int16 byte count followed by its UTF-8 bytes;
                // a null SessionId, LessionId, SID or PackageId makes GetBytes throw.
                bw.Write(CloudConvertor.ToBytes<Int32>(Command));
                byte[] bSessionId = Encoding.UTF8.GetBytes(SessionId);
                bw.Write(CloudConvertor.ToBytes<Int16>((Int16)bSessionId.Length));
                bw.Write(bSessionId);
                byte[] bUploadMethod = CloudConvertor.ToBytes<Int16>((Int16)UploadMethod);
                bw.Write(bUploadMethod);
                byte[] bProbeType = CloudConvertor.ToBytes<Int16>((Int16)ProbeType);
                bw.Write(bProbeType);
                byte[] bLessionId = Encoding.UTF8.GetBytes(LessionId);
                bw.Write(CloudConvertor.ToBytes<Int16>((Int16)bLessionId.Length));
                bw.Write(bLessionId);
                byte[] bSID = Encoding.UTF8.GetBytes(SID);
                bw.Write(CloudConvertor.ToBytes<Int16>((Int16)bSID.Length));
                bw.Write(bSID);
                byte[] bPackageId = Encoding.UTF8.GetBytes(PackageId);
                bw.Write(CloudConvertor.ToBytes<Int16>((Int16)bPackageId.Length));
                bw.Write(bPackageId);
                // Back is optional: null is sent as a zero length with no bytes.
                byte[] bBack = Encoding.UTF8.GetBytes(Back ?? "");
                bw.Write(CloudConvertor.ToBytes<Int16>((Int16)bBack.Length));
                bw.Write(bBack);
                // FileShare.ReadWrite lets other processes keep writing, so FileSize is the length
                // at this moment.
                fs = File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                FileSize = fs.Length;
                bw.Write(CloudConvertor.ToBytes<Int64>(FileSize));
                // Close flushes the writer; ToArray still works on the closed MemoryStream.
                bw.Close();
                return ms.ToArray();
            }
        }
        public Stream GetStream()
        {
            return fs;
        }
    }
}
