/*
 * Makes an empty lesson package (.tbp) for a platform lesson that has none yet, and uploads a
 * package to the cloud. CreateNewEmptyTBP writes config.xml and config.yjs (the same XML) whose
 * /config/base carries the given values (those the class server reads default to empty), whose
 * lesson package has its desc, an empty <pages> and one resource, the empty courseware: a .pptx of
 * one blank slide in lession/<id>/<id>/. It packs them with ZipTbp and returns the package path.
 * UploadTBPSynch asks the cloud over HTTP how much of the file it already holds (IsReconnect) when
 * the lesson has an id, then sends the file over the cloud's TCP upload (big-endian, strings as
 * Int16 length + UTF-8): the command header, reply 90005, the bytes, reply 90006 whose message is
 * the lesson id the cloud keeps the package under.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using WelneZo.TBPUploadLib.PLPackages;

namespace WelneZo.TBPUploadLib
{
    /// <summary>
    /// 课件包上传帮助类
    /// </summary>
    public static class TBPUploadHelper
    {
        /// <summary>
        /// 课件包里课件资源的包ID(目录名)
        /// </summary>
        private const string LessionPackageId = "27B7581D4B4E44A3B781D711E0637011";

        private const int ValidationSucceed = 90005;
        private const int UploadSucceed = 90006;

        /// <summary>
        /// 创建一个空课件包，返回包文件路径
        /// </summary>
        /// <param name="datas">/config/base 的属性(pointname, pointid, sid, teacherid, classid, courseid, ip1 ...)</param>
        public static string CreateNewEmptyTBP(Dictionary<string, string> datas)
        {
            string workFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string packageFolder = Path.Combine(workFolder, "tb6tbpfiles");
            Directory.CreateDirectory(packageFolder);

            XmlDocument configDoc = new XmlDocument();
            configDoc.AppendChild(configDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement configNode = configDoc.CreateElement("config");
            configDoc.AppendChild(configNode);

            XmlElement baseNode = configDoc.CreateElement("base");
            configNode.AppendChild(baseNode);
            baseNode.SetAttribute("onlinetype", "2");
            baseNode.SetAttribute("lessionid", string.Empty);
            // 上课服务读取的属性
            foreach (string name in new[] { "pointname", "pointid", "classid", "classname", "coursename", "courseid", "gradename", "teachername", "piinum", "sid" })
            {
                baseNode.SetAttribute(name, string.Empty);
            }
            foreach (KeyValuePair<string, string> data in datas)
            {
                baseNode.SetAttribute(data.Key, data.Value ?? string.Empty);
            }

            XmlElement packagesNode = configDoc.CreateElement("packages");
            configNode.AppendChild(packagesNode);
            XmlElement packageNode = configDoc.CreateElement("package");
            packagesNode.AppendChild(packageNode);
            packageNode.SetAttribute("pagenum", "0");
            packageNode.SetAttribute("type", "lession");
            packageNode.SetAttribute("id", LessionPackageId);
            packageNode.SetAttribute("desc", baseNode.GetAttribute("pointname"));
            packageNode.AppendChild(configDoc.CreateElement("pages"));

            // 空课件
            string pptName;
            if (!datas.TryGetValue("pptname", out pptName) || string.IsNullOrEmpty(pptName))
            {
                pptName = LessionPackageId;
            }
            pptName = Path.ChangeExtension(pptName, ".pptx");
            XmlElement resourceNode = configDoc.CreateElement("resource");
            packageNode.AppendChild(resourceNode);
            resourceNode.SetAttribute("id", LessionPackageId);
            resourceNode.SetAttribute("name", pptName);
            resourceNode.SetAttribute("type", ".pptx");
            string pptFolder = Path.Combine(packageFolder, "lession", LessionPackageId, LessionPackageId);
            Directory.CreateDirectory(pptFolder);
            CreateEmptyPptx(Path.Combine(pptFolder, pptName));

            configDoc.Save(Path.Combine(packageFolder, "config.xml"));
            configDoc.Save(Path.Combine(packageFolder, "config.yjs"));

            string tbpFile = Path.Combine(workFolder, Guid.NewGuid().ToString("N") + ".tbp");
            TBPPackageHelper.ZipTbp(tbpFile, packageFolder);
            return tbpFile;
        }

        /// <summary>
        /// 写一个只有一页空白幻灯片的 .pptx(演示文稿、母版、版式、主题各一)
        /// </summary>
        private static void CreateEmptyPptx(string pptFile)
        {
            const string ns = " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
            const string emptySlide = "<p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/></p:spTree></p:cSld>";
            string colors = string.Empty;
            foreach (string color in new[] { "dk1 000000", "lt1 FFFFFF", "dk2 1F497D", "lt2 EEECE1", "accent1 4F81BD", "accent2 C0504D", "accent3 9BBB59", "accent4 8064A2", "accent5 4BACC6", "accent6 F79646", "hlink 0000FF", "folHlink 800080" })
            {
                string[] nameValue = color.Split(' ');
                colors += string.Format("<a:{0}><a:srgbClr val=\"{1}\"/></a:{0}>", nameValue[0], nameValue[1]);
            }
            string fonts = "<a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/>";
            string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
            string fills = fill + fill + fill;
            string lines = "<a:ln>" + fill + "</a:ln><a:ln>" + fill + "</a:ln><a:ln>" + fill + "</a:ln>";
            string effects = "<a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle>";

            using (PresentationDocument document = PresentationDocument.Create(pptFile, PresentationDocumentType.Presentation))
            {
                PresentationPart presentationPart = document.AddPresentationPart();
                SlideMasterPart masterPart = presentationPart.AddNewPart<SlideMasterPart>();
                SlideLayoutPart layoutPart = masterPart.AddNewPart<SlideLayoutPart>();
                layoutPart.AddPart(masterPart);
                ThemePart themePart = masterPart.AddNewPart<ThemePart>();
                presentationPart.AddPart(themePart);
                SlidePart slidePart = presentationPart.AddNewPart<SlidePart>();
                slidePart.AddPart(layoutPart);

                FeedPart(themePart, "<a:theme" + ns + " name=\"Office\"><a:themeElements><a:clrScheme name=\"Office\">" + colors
                    + "</a:clrScheme><a:fontScheme name=\"Office\"><a:majorFont>" + fonts + "</a:majorFont><a:minorFont>" + fonts
                    + "</a:minorFont></a:fontScheme><a:fmtScheme name=\"Office\"><a:fillStyleLst>" + fills + "</a:fillStyleLst><a:lnStyleLst>" + lines
                    + "</a:lnStyleLst><a:effectStyleLst>" + effects + "</a:effectStyleLst><a:bgFillStyleLst>" + fills
                    + "</a:bgFillStyleLst></a:fmtScheme></a:themeElements></a:theme>");
                FeedPart(masterPart, "<p:sldMaster" + ns + ">" + emptySlide
                    + "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>"
                    + "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"" + masterPart.GetIdOfPart(layoutPart) + "\"/></p:sldLayoutIdLst></p:sldMaster>");
                FeedPart(layoutPart, "<p:sldLayout" + ns + ">" + emptySlide + "</p:sldLayout>");
                FeedPart(slidePart, "<p:sld" + ns + ">" + emptySlide + "</p:sld>");
                FeedPart(presentationPart, "<p:presentation" + ns + "><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"" + presentationPart.GetIdOfPart(masterPart)
                    + "\"/></p:sldMasterIdLst><p:sldIdLst><p:sldId id=\"256\" r:id=\"" + presentationPart.GetIdOfPart(slidePart)
                    + "\"/></p:sldIdLst><p:sldSz cx=\"9144000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
            }
        }

        private static void FeedPart(OpenXmlPart part, string xml)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                part.FeedData(stream);
            }
        }

        /// <summary>
        /// 同步上传课件包，返回云端保存它的课节ID
        /// </summary>
        public static string UploadTBPSynch(ServerConnectParameters scParams, TBPUploadParameters upParams)
        {
            FileInfo tbpFile = new FileInfo(upParams.WaitUploadFile);
            long uploadedSize = 0;

            if (!string.IsNullOrEmpty(upParams.LessionId))
            {
                FileUploadStatusObject statusParams = new FileUploadStatusObject();
                statusParams.rfiletype = CloudResourceType.Teacher_TBP;
                statusParams.rfilename = Path.GetFileNameWithoutExtension(tbpFile.Name);
                statusParams.rfilext = tbpFile.Extension.ToLower();
                statusParams.rfilesize = tbpFile.Length;
                statusParams.rcreatetime = tbpFile.CreationTime.Ticks;
                statusParams.rmodifytime = tbpFile.LastWriteTime.Ticks;
                statusParams.rlessonid = upParams.LessionId;

                FileUploadStatusReturnObject status = QueryCloud<FileUploadStatusReturnObject>(
                    string.Format("http://{0}:{1}/webapi/Api/Resource/IsReconnect", scParams.ServerIp, scParams.HttpPort),
                    upParams.Rsid, CloudRequestCommandType.FileUploadStatus, statusParams);

                if (status.pfilestat == 2)
                {
                    return upParams.LessionId;
                }
                if (status.pfilestat == 1 && status.psize < tbpFile.Length)
                {
                    uploadedSize = status.psize;
                }
            }

            using (TcpClient client = new TcpClient())
            {
                client.Connect(scParams.ServerIp, scParams.SocketPort);
                using (NetworkStream stream = client.GetStream())
                using (FileStream fileStream = tbpFile.OpenRead())
                {
                    MemoryStream header = new MemoryStream();
                    WriteInt(header, (int)CloudRequestCommandType.TeacherUploadTBP, 4);
                    WriteText(header, upParams.Rsid);
                    WriteInt(header, uploadedSize > 0 ? 1 : 0, 2);
                    WriteText(header, upParams.LessionId);
                    WriteText(header, upParams.TeacherSid);
                    WriteText(header, upParams.ClassId);
                    WriteText(header, upParams.PointId);
                    WriteText(header, upParams.PointName);
                    WriteInt(header, upParams.StartTimeTicks, 8);
                    WriteInt(header, upParams.EndTimeTicks, 8);
                    WriteText(header, upParams.TeachingPlanName);
                    WriteText(header, tbpFile.Name);
                    WriteInt(header, tbpFile.Length - uploadedSize, 8);
                    stream.Write(header.ToArray(), 0, (int)header.Length);

                    int validation = (int)ReadInt(stream, 4);
                    string[] validationTexts = { ReadText(stream), ReadText(stream), ReadText(stream) };
                    if (validation != ValidationSucceed)
                    {
                        throw new IOException(string.Format("课件包上传被拒绝({0}): {1}", validation, validationTexts[2]));
                    }

                    fileStream.Position = uploadedSize;
                    fileStream.CopyTo(stream);

                    int result = (int)ReadInt(stream, 4);
                    string message = ReadText(stream);
                    if (result != UploadSucceed)
                    {
                        throw new IOException(string.Format("课件包上传失败({0}): {1}", result, message));
                    }
                    return message;
                }
            }
        }

        /// <summary>
        /// POST 一个云端 JSON 请求，返回 presp.pdata
        /// </summary>
        private static T QueryCloud<T>(string url, string rsid, CloudRequestCommandType rpid, object rparams)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Dictionary<string, object> request = new Dictionary<string, object>
            {
                { "rpver", "V1.0" },
                { "rsid", rsid },
                { "rpid", (int)rpid },
                { "rkey", "traceboard" },
                { "rparams", rparams },
            };

            WebIngClient webClient = new WebIngClient();
            webClient.Method = "POST";
            webClient.RequestContentType = "application/json";
            webClient.PostData = Encoding.UTF8.GetBytes(serializer.Serialize(request));
            string replyText = webClient.DownloadString(url);

            Dictionary<string, object> reply = serializer.Deserialize<Dictionary<string, object>>(replyText);
            object pret;
            if (!reply.TryGetValue("pret", out pret) || Convert.ToInt32(pret) != 1)
            {
                throw new WebException(string.Format("云端请求 {0} 失败: {1}", (int)rpid, reply.ContainsKey("perrormessage") ? reply["perrormessage"] : replyText));
            }
            Dictionary<string, object> presp = (Dictionary<string, object>)reply["presp"];
            return serializer.ConvertToType<T>(presp["pdata"]);
        }

        private static void WriteInt(Stream stream, long value, int size)
        {
            for (int i = size - 1; i >= 0; i--)
            {
                stream.WriteByte((byte)(value >> (i * 8)));
            }
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            WriteInt(stream, bytes.Length, 2);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static long ReadInt(Stream stream, int size)
        {
            long value = 0;
            foreach (byte b in ReadBytes(stream, size))
            {
                value = (value << 8) | b;
            }
            return size == 2 ? (short)value : size == 4 ? (int)value : value;
        }

        private static string ReadText(Stream stream)
        {
            return Encoding.UTF8.GetString(ReadBytes(stream, (int)ReadInt(stream, 2)));
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(bytes, done, count - done);
                if (read <= 0)
                {
                    throw new IOException("云端连接已断开");
                }
                done += read;
            }
            return bytes;
        }
    }
}
