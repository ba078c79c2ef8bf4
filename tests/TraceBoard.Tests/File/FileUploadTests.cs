using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TraceBoard.Tests.Transport
{
    /// <summary>
    /// TraceBoard.File's upload routes, through TraceBoard.Transport.exe on 127.0.0.1. Uploads land under
    /// %ProgramData%/TraceClass/{lessonId}/upload; each test uses a lesson of its own.
    /// </summary>
    public class FileUploadTests : IClassFixture<TransportHost>, IDisposable
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
        private readonly string lessonId = "test" + Guid.NewGuid().ToString("N");
        private readonly TransportHost host;

        public FileUploadTests(TransportHost host)
        {
            this.host = host;
        }

        public void Dispose()
        {
            if (Directory.Exists(Path.Combine(Root, lessonId)))
                Directory.Delete(Path.Combine(Root, lessonId), true);
        }

        private static byte[] Zip(string name, byte[] content)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                using (var entry = zip.CreateEntry(name).Open())
                {
                    entry.Write(content, 0, content.Length);
                }
                return stream.ToArray();
            }
        }

        private JObject PostZip(string filetype, byte[] zip)
        {
            string boundary = Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"upload.zip\"\r\nContent-Type: application/zip\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            body.Write(zip, 0, zip.Length);
            body.Write(tail, 0, tail.Length);
            return host.Post("upload/" + lessonId + "/" + filetype, "multipart/form-data; boundary=" + boundary, body.ToArray());
        }

        private JObject PostBlock(string id, long offset, byte[] data, int start, int count)
        {
            byte[] block = new byte[count];
            Array.Copy(data, start, block, 0, count);
            return host.Post(string.Format("upload/data/{0}/{1}/{2}", lessonId, id, offset), "application/octet-stream", block);
        }

        [Fact]
        public void PingAnswersWhileStandardInputIsClosed()
        {
            Assert.Equal(1, (int)host.Get("upload/ping")["state"]);
            Assert.False(host.HasExited);
        }

        [Fact]
        public void GetQRCodeReturnsWhatTheAssistantWrote()
        {
            string path = Path.Combine(Root, "qrcode", "code.txt");
            // The join details as TraceBoard.Models.Preview's AssistantForm.CreateQRCode writes them.
            var written = JObject.FromObject(new { pip = "127.0.0.1", pservername = "TraceClass", pserverid = "app01", piinum = "30", pteacherid = "t01", pteachername = "Teacher", pclassname = "Class 1", pclassid = "c01", pmode = 1, pcode = "123456" });
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, JsonConvert.SerializeObject(written));
            try
            {
                var info = host.Get("upload/getqrcode");

                foreach (var field in written.Properties())
                    Assert.Equal(field.Value.ToString(), (string)info[field.Name]);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void AnEjpgUploadIsSavedUnpackedAndTurnedByItsAngle()
        {
            byte[] photo;
            using (var image = new Bitmap(40, 20))
            using (var graphics = Graphics.FromImage(image))
            using (var stream = new MemoryStream())
            {
                graphics.FillRectangle(Brushes.Red, 0, 0, 20, 20);
                graphics.FillRectangle(Brushes.Blue, 20, 0, 20, 20);
                image.Save(stream, ImageFormat.Jpeg);
                photo = stream.ToArray();
            }

            var result = PostZip("ejpg_90", Zip("photo.jpg", photo));

            Assert.Equal(1, (int)result["state"]);
            string filepath = (string)result["filepath"];
            string folder = Path.GetDirectoryName(filepath);
            Assert.True(System.IO.File.Exists(folder + ".zip"));
            Assert.Equal(photo, System.IO.File.ReadAllBytes(Path.Combine(folder, "photo.jpg")));
            // A quarter turn clockwise: 20 wide, 40 high, the red left half now on top.
            using (var turned = new Bitmap(filepath))
            {
                Assert.Equal(new Size(20, 40), turned.Size);
                Assert.True(turned.GetPixel(10, 5).R > 200 && turned.GetPixel(10, 5).B < 60);
                Assert.True(turned.GetPixel(10, 35).B > 200 && turned.GetPixel(10, 35).R < 60);
            }
        }

        [Fact]
        public void ATbkUploadGetsAThumbnailOfItsFirstPage()
        {
            // A plain .tbk of two pages, red and blue (SVGLib's WelneZo.SvgDocument reads it).
            string tbk = "<?xml version=\"1.0\"?>\r\n<WelneZo AppVersion=\"1.0\" DocVersion=\"2\" DocTrace=\"\">"
                + "<svg width=\"1280\" height=\"1024\"><rect x=\"0\" y=\"0\" width=\"100%\" height=\"100%\" fill=\"Red\"/></svg>"
                + "<svg width=\"1280\" height=\"1024\"><rect x=\"0\" y=\"0\" width=\"100%\" height=\"100%\" fill=\"Blue\"/></svg>\r\n</WelneZo>";

            var result = PostZip("tbk", Zip("lesson.tbk", Encoding.UTF8.GetBytes(tbk)));

            Assert.Equal(1, (int)result["state"]);
            Assert.Equal("lesson.tbk", Path.GetFileName((string)result["filepath"]));
            using (var thumbnail = new Bitmap(Path.ChangeExtension((string)result["filepath"], ".jpg")))
                Assert.True(thumbnail.GetPixel(10, 10).R > 200 && thumbnail.GetPixel(10, 10).B < 60);
        }

        [Fact]
        public void AChunkedUploadIsJoinedAtItsOffsetsAndUnpackedAtTheEnd()
        {
            byte[] page = Encoding.UTF8.GetBytes("page one of the student's work");
            byte[] zip = Zip("page.png", page);
            int half = zip.Length / 2;
            string id = (string)host.Get("upload/begin/" + lessonId)["id"];

            // A block past the end of what has arrived is refused (OffsetError).
            Assert.Equal(2, (int)PostBlock(id, half, zip, half, zip.Length - half)["state"]);
            Assert.Equal(1, (int)PostBlock(id, 0, zip, 0, half)["state"]);
            Assert.Equal(1, (int)PostBlock(id, half, zip, half, zip.Length - half)["state"]);
            var result = host.Get(string.Format("upload/end/{0}/png/{1}", lessonId, id));

            Assert.Equal(1, (int)result["state"]);
            string filepath = (string)result["filepath"];
            Assert.Equal(page, System.IO.File.ReadAllBytes(filepath));
            Assert.False(System.IO.File.Exists(Path.GetDirectoryName(filepath) + ".zip"));
        }

        [Fact]
        public void AnUploadWithAnAccentedFileNameIsSavedByteForByte()
        {
            byte[] zip = Zip("page.png", Encoding.UTF8.GetBytes("page one of the student's work"));
            string boundary = Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            // "\u00dcbung \u00e9t\u00e9.zip": the header's characters are fewer than its UTF-8 bytes.
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"\u00dcbung \u00e9t\u00e9.zip\"\r\nContent-Type: application/zip\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            body.Write(zip, 0, zip.Length);
            body.Write(tail, 0, tail.Length);

            var result = host.Post("upload/" + lessonId + "/png", "multipart/form-data; boundary=" + boundary, body.ToArray());

            Assert.Equal(1, (int)result["state"]);
            Assert.Equal(zip, System.IO.File.ReadAllBytes(Path.GetDirectoryName((string)result["filepath"]) + ".zip"));
        }

        [Fact]
        public void ABadUploadIsAnsweredWithItsErrorState()
        {
            // An empty file is no zip (DecompressdError); a zip without the photo has nothing to
            // turn (ConvertImageError).
            Assert.Equal(3, (int)PostZip("tbk", new byte[0])["state"]);
            using (var stream = new MemoryStream())
            {
                new ZipArchive(stream, ZipArchiveMode.Create).Dispose();
                Assert.Equal(5, (int)PostZip("ejpg_90", stream.ToArray())["state"]);
            }

            // A chunked upload whose file is not of the type named at the end (FileTypeNotMatch).
            string id = (string)host.Get("upload/begin/" + lessonId)["id"];
            byte[] zip = Zip("notes.txt", Encoding.UTF8.GetBytes("notes"));
            Assert.Equal(1, (int)PostBlock(id, 0, zip, 0, zip.Length)["state"]);
            Assert.Equal(6, (int)host.Get(string.Format("upload/end/{0}/tbk/{1}", lessonId, id))["state"]);
        }
    }
}
