/*
 * Makes an empty lesson package (.tbp) for a platform lesson that has none yet, and uploads a
 * package to the cloud. CreateNewEmptyTBP writes config.xml and config.yjs (the same XML) whose
 * /config/base carries the given values, packs them with ZipTbp and returns the package path.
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

            string pptName;
            if (datas.TryGetValue("pptname", out pptName) && !string.IsNullOrEmpty(pptName))
            {
                XmlElement resourceNode = configDoc.CreateElement("resource");
                packageNode.AppendChild(resourceNode);
                resourceNode.SetAttribute("id", LessionPackageId);
                resourceNode.SetAttribute("name", pptName);
                resourceNode.SetAttribute("type", Path.GetExtension(pptName).ToLower());
            }

            configDoc.Save(Path.Combine(packageFolder, "config.xml"));
            configDoc.Save(Path.Combine(packageFolder, "config.yjs"));

            string tbpFile = Path.Combine(workFolder, Guid.NewGuid().ToString("N") + ".tbp");
            TBPPackageHelper.ZipTbp(tbpFile, packageFolder);
            return tbpFile;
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
