/*
 * Stand-in for the school platform's cloud server ("learning centre"), written from the calls of
 * TraceBoard.Models.CloudProxy's cloud client and WelneZo.TBPUploadLib's package upload: it is not the platform's code. It keeps its data in
 * <data>/cloud.json (classes with students and group files, lessons, homework records,
 * downloadable resources; files it names lie under <data>/files) and writes back what the calls
 * change (sessions, lesson states, scores, praise, uploads).
 *
 * - HTTP on 127.0.0.1:<http>: POST of {rpver,rsid,rpid,rkey,rparams} to the /webapi/... routes,
 *   answered {pret,perrormessage,presp:{pbserrcode,pbserrmsg,pdata}}; every route but GetSidRest
 *   wants a sid that GetSidRest gave out. Students log on with their class entry's plgn and the
 *   password whose MD5 its ppwdmd5 holds. GET of files (/files/<path>, the DoFileAction address
 *   with resPTU/resFUUID, /getfile.shtml?ftype=11&lessonid=) with "Range: bytes=N-" resumption.
 * - TCP upload on 127.0.0.1:<tcp>, big-endian, strings as Int16 length + UTF-8: Int32 command and
 *   the command's header fields ending in the Int64 file size; reply Int32 90005 and the file
 *   name, extension and a note; then the file's bytes; reply Int32 90006 and a message. Files go
 *   to <data>/uploads/<lesson id>/<name>; an upload method of 1 (resume) appends. A teacher's
 *   lesson package (80015, from WelneZo.TBPUploadLib's TBPUploadHelper) with no lesson id gets a new lesson; it
 *   becomes the lesson's package that getfile.shtml serves, and the final message is the lesson id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Stubs.Cloud
{
    public class CloudServer : IDisposable
    {
        private const int ValidationSucceed = 90005, UploadSucceed = 90006, ErrorSid = 90001, ParamError = 90002;
        private const int TeacherPackageUpload = 80015;

        /// <summary>
        /// Header fields of each upload command after the command number: u = string, s = Int16,
        /// l = Int64 (the file size, last). "Item" names the stored file.
        /// </summary>
        public static readonly Dictionary<int, string[]> UploadLayouts = new Dictionary<int, string[]>
        {
            // note, examination answer, activity result
            { 80008, new[] { "u:SessionId", "s:UploadMethod", "u:LessionId", "u:SID", "u:Item", "u:Back", "l:FileSize" } },
            { 80009, new[] { "u:SessionId", "s:UploadMethod", "u:LessionId", "u:SID", "u:Item", "u:Back", "l:FileSize" } },
            { 80011, new[] { "u:SessionId", "s:UploadMethod", "u:LessionId", "u:SID", "u:Item", "u:Back", "l:FileSize" } },
            // probe result
            { 80014, new[] { "u:SessionId", "s:UploadMethod", "s:ProbeType", "u:LessionId", "u:SID", "u:Item", "u:Back", "l:FileSize" } },
            // a teacher's lesson package (WelneZo.TBPUploadLib); an empty lesson id gets a new lesson
            { 80015, new[] { "u:SessionId", "s:UploadMethod", "u:LessionId", "u:SID", "u:ClassId", "u:PointId", "u:PointName", "l:StartTime", "l:EndTime", "u:PlanName", "u:Item", "l:FileSize" } },
        };

        private readonly string _dataDir;
        private readonly string _dataFile;
        private readonly JObject _data;
        private readonly HttpListener _http = new HttpListener();
        private readonly TcpListener _tcp;
        private readonly Dictionary<string, Func<JObject, JToken>> _routes;

        public CloudServer(string dataDir, int httpPort, int tcpPort)
        {
            _dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(_dataDir);
            _dataFile = Path.Combine(_dataDir, "cloud.json");
            _data = File.Exists(_dataFile) ? JObject.Parse(File.ReadAllText(_dataFile)) : new JObject();
            HttpPort = httpPort;
            TcpPort = tcpPort;
            _http.Prefixes.Add(BaseUrl);
            _tcp = new TcpListener(IPAddress.Loopback, tcpPort);
            _routes = new Dictionary<string, Func<JObject, JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                { "/webapi/api/Common/GetSidRest", GetSid },
                { "/webapi/api/Common/UserLogOnRest", LogOn },
                { "/webapi/api/Student/GetStudentInfo", GetStudents },
                { "/webapi/api/Student/GetClassGroupByClassId", GetGroups },
                { "/webapi/Api/Resource/IsReconnect", GetUploadStatus },
                { "/webapi/api/Student/UpdateClassSignalState", SetLessonStatus },
                { "/webapi/api/Student/BacthSetupClassState", GetLessonStatus },
                { "/webapi/api/Common/DoFileAction", p => new JObject { ["presult"] = BaseUrl + "webapi/file" } },
                { "/webapi/api/Resource/UpStudentTakeNotice", p => AddToLesson(p, "praises", "rstuid", "rstuname", "rfreq", "rcent") },
                { "/webapi/Api/Resource/DoStudentMarkStar", p => AddToLesson(p, "grades", "rstuid", "rstuname", "rcent", "rcreatetime") },
                { "/webapi/Api/Resource/DoTeacherMarkStar", GradeTeacher },
                { "/webapi/api/Homework/GetStudentHomework", p => GetHomework(p, "homework") },
                { "/webapi/api/Homework/GetStudentFudaoHomework", p => GetHomework(p, "guidance") },
                { "/webapi/api/Homework/GetStudentHomeworkDetail", GetHomeworkDetail },
            };
        }

        public int HttpPort { get; private set; }

        public int TcpPort { get; private set; }

        public string BaseUrl
        {
            get { return string.Format("http://127.0.0.1:{0}/", HttpPort); }
        }

        /// <summary>
        /// The data the server keeps (read it under a lock on it).
        /// </summary>
        public JObject Data
        {
            get { return _data; }
        }

        public void Start()
        {
            _http.Start();
            _tcp.Start();
            new Thread(HttpLoop) { IsBackground = true }.Start();
            new Thread(TcpLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _http.Close();
            _tcp.Stop();
        }

        #region HTTP

        private void HttpLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                Func<JObject, JToken> route;
                if (context.Request.HttpMethod == "POST" && _routes.TryGetValue(path, out route))
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes(Call(route, JObject.Parse(body)).ToString());
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.ContentLength64 = reply.Length;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                else if (context.Request.HttpMethod == "GET")
                {
                    SendFile(context, FindFile(path, context.Request.QueryString));
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        private JObject Call(Func<JObject, JToken> route, JObject request)
        {
            lock (_data)
            {
                try
                {
                    if (route.Method.Name != "GetSid" && !List("sessions").Any(s => (string)s == (string)request["rsid"]))
                        throw new CloudError("invalid sid");
                    JToken pdata = route(request["rparams"] as JObject ?? new JObject());
                    File.WriteAllText(_dataFile, _data.ToString());
                    return new JObject
                    {
                        ["pver"] = "V1.0",
                        ["pret"] = 1,
                        ["presp"] = new JObject { ["pbserrcode"] = 0, ["pbserrmsg"] = "", ["pdata"] = pdata },
                    };
                }
                catch (CloudError e)
                {
                    return new JObject
                    {
                        ["pver"] = "V1.0",
                        ["pret"] = 0,
                        ["perrormessage"] = e.Message,
                        ["presp"] = new JObject { ["pbserrcode"] = 1, ["pbserrmsg"] = e.Message, ["pdata"] = null },
                    };
                }
            }
        }

        private string FindFile(string path, System.Collections.Specialized.NameValueCollection query)
        {
            string relative = null;
            lock (_data)
            {
                if (path.StartsWith("/files/", StringComparison.OrdinalIgnoreCase))
                    relative = Uri.UnescapeDataString(path.Substring("/files/".Length));
                else if (path.Equals("/webapi/file", StringComparison.OrdinalIgnoreCase))
                    relative = (string)Section("resources")[query["resFUUID"] ?? ""];
                else if (path.Equals("/getfile.shtml", StringComparison.OrdinalIgnoreCase))
                    relative = (string)Section("lessons")[query["lessonid"] ?? ""]?["tbp"];
            }
            if (relative == null)
                return null;
            string files = Path.Combine(_dataDir, "files");
            string full = Path.GetFullPath(Path.Combine(files, relative));
            return full.StartsWith(files + Path.DirectorySeparatorChar) && File.Exists(full) ? full : null;
        }

        /// <summary>
        /// Sends a file whole, or from the offset of a "Range: bytes=N-" (or N-M) header.
        /// </summary>
        private static void SendFile(HttpListenerContext context, string file)
        {
            if (file == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            using (var stream = File.OpenRead(file))
            {
                long start = 0, end = stream.Length - 1;
                string range = context.Request.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    string[] bounds = range.Substring(6).Split('-');
                    start = long.Parse(bounds[0]);
                    if (bounds.Length > 1 && bounds[1].Length > 0)
                        end = Math.Min(end, long.Parse(bounds[1]));
                    if (start > end)
                    {
                        context.Response.StatusCode = 416;
                        context.Response.AddHeader("Content-Range", "bytes */" + stream.Length);
                        return;
                    }
                    context.Response.StatusCode = 206;
                    context.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, end, stream.Length));
                }
                context.Response.AddHeader("Accept-Ranges", "bytes");
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = end - start + 1;
                stream.Seek(start, SeekOrigin.Begin);
                var buffer = new byte[81920];
                long left = end - start + 1;
                int read;
                while (left > 0 && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    context.Response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
        }

        #endregion

        #region JSON routes

        private JToken GetSid(JObject p)
        {
            Required(p, "rosver");
            string sid = Guid.NewGuid().ToString("N");
            List("sessions").Add(sid);
            return new JObject { ["psid"] = sid, ["pconfig"] = 0, ["pservice"] = 0 };
        }

        /// <summary>
        /// A student of one of the classes logs on with the login name (plgn) and the password
        /// whose MD5 the student's ppwdmd5 holds.
        /// </summary>
        private JToken LogOn(JObject p)
        {
            string name = Required(p, "rname"), password = (string)p["rpwd"] ?? "";
            string hash;
            using (var md5 = MD5.Create())
                hash = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
            foreach (var entry in Section("classes"))
            {
                foreach (JToken student in entry.Value["students"] ?? new JArray())
                {
                    if ((string)student["plgn"] != name)
                        continue;
                    if (!hash.Equals((string)student["ppwdmd5"], StringComparison.OrdinalIgnoreCase))
                        throw new CloudError("wrong password");
                    return new JObject
                    {
                        ["puserid"] = student["psid"],
                        ["prealname"] = student["pname"],
                        ["plgnname"] = name,
                        ["pclassid"] = entry.Key,
                        ["pclassname"] = entry.Value["name"],
                        ["ptech"] = 0,
                    };
                }
            }
            throw new CloudError("no user " + name);
        }

        private JToken GetStudents(JObject p)
        {
            return new JObject { ["parray"] = Class(Required(p, "rclassid"))["students"] ?? new JArray() };
        }

        private JToken GetGroups(JObject p)
        {
            Required(p, "rcourseid");
            var groups = new JArray(((JArray)Class(Required(p, "rclassid"))["groups"] ?? new JArray())
                .Select(g => new JObject { ["presurl"] = BaseUrl + "files/" + (string)g["file"], ["puploadtime"] = g["puploadtime"] }));
            return new JObject { ["pallrows"] = groups.Count, ["parray"] = groups };
        }

        /// <summary>
        /// How much of a file the uploads already hold: pfilestat 0 none, 1 part, 2 whole.
        /// </summary>
        private JToken GetUploadStatus(JObject p)
        {
            string name = Required(p, "rfilename");
            string extension = ((string)p["rfilext"] ?? "").TrimStart('.');
            string file = UploadPath(Required(p, "rlessonid"), extension.Length == 0 ? name : name + "." + extension);
            long size = File.Exists(file) ? new FileInfo(file).Length : 0;
            long wanted = (long?)p["rfilesize"] ?? 0;
            return new JObject
            {
                ["psize"] = size,
                ["pfilestat"] = size == 0 ? 0 : size >= wanted ? 2 : 1,
                ["pbk1"] = "",
                ["errorCount"] = 0,
                ["isEnableXuir"] = true,
                ["isCancel"] = false,
            };
        }

        private JToken SetLessonStatus(JObject p)
        {
            Lesson(Required(p, "rlessonid"))["status"] = (int?)p["rstatus"] ?? 0;
            return new JObject();
        }

        private JToken GetLessonStatus(JObject p)
        {
            return new JObject { ["status"] = Lesson(Required(p, "rlessonid"))["status"] ?? 0 };
        }

        private JToken GradeTeacher(JObject p)
        {
            Lesson(Required(p, "rlessonid"))["evaluation"] = (int?)p["rcent"] ?? 0;
            return new JObject();
        }

        private JToken AddToLesson(JObject p, string list, params string[] keys)
        {
            JObject lesson = Lesson(Required(p, "rlessonid"));
            Required(p, keys[0]);
            var record = new JObject();
            foreach (string key in keys)
                record[key] = p[key];
            ((JArray)(lesson[list] ?? (lesson[list] = new JArray()))).Add(record);
            return new JObject();
        }

        /// <summary>
        /// Answer records of a lesson's homework (or guidance) in a class. range 1: the latest
        /// publication's records; range 0: every publication's, the latest record of each student.
        /// </summary>
        private JToken GetHomework(JObject p, string kind)
        {
            string lessonId = Required(p, "rlessonid"), classId = Required(p, "rclassid");
            Required(p, "rcourseid");
            var published = List("homework").OfType<JObject>()
                .Where(h => (string)h["kind"] == kind && (string)h["lessonid"] == lessonId && (string)h["classid"] == classId)
                .ToList();
            IEnumerable<JToken> records = (int?)p["range"] == 1
                ? published.Skip(published.Count - 1).SelectMany(h => h["records"] ?? new JArray())
                : published.SelectMany(h => h["records"] ?? new JArray())
                    .GroupBy(r => (string)r["pstuid"])
                    .Select(g => g.OrderBy(r => (long?)r["puploadtime"] ?? 0).Last());
            var parray = new JArray(records);
            var result = new JObject { ["pallrows"] = parray.Count, ["parray"] = parray };
            if (kind == "homework")
            {
                result["plessonid"] = lessonId;
                result["paid"] = (string)published.LastOrDefault()?["aid"] ?? "";
            }
            return result;
        }

        private JToken GetHomeworkDetail(JObject p)
        {
            string lessonId = Required(p, "rlessonid"), aid = Required(p, "raid"), studentId = Required(p, "rstuid");
            JToken answer = List("homework").OfType<JObject>()
                .Where(h => (string)h["kind"] == "homework" && (string)h["lessonid"] == lessonId && (string)h["aid"] == aid)
                .Select(h => h["details"]?[studentId])
                .FirstOrDefault(d => d != null);
            if (answer == null)
                throw new CloudError("no answer of " + studentId);
            return answer;
        }

        #endregion

        #region TCP upload

        private void TcpLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _tcp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Upload(client)) { IsBackground = true }.Start();
            }
        }

        private void Upload(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    int command = (int)ReadInt(stream, 4);
                    string[] layout;
                    if (!UploadLayouts.TryGetValue(command, out layout))
                    {
                        Reply(stream, ParamError, "", "", "unknown command " + command);
                        return;
                    }
                    var header = new Dictionary<string, object>();
                    foreach (string field in layout)
                    {
                        string name = field.Substring(2);
                        switch (field[0])
                        {
                            case 'u': header[name] = Encoding.UTF8.GetString(ReadBytes(stream, ReadInt(stream, 2))); break;
                            case 's': header[name] = ReadInt(stream, 2); break;
                            default: header[name] = ReadInt(stream, 8); break;
                        }
                    }
                    lock (_data)
                    {
                        if (!List("sessions").Any(s => (string)s == (string)header["SessionId"]))
                        {
                            Reply(stream, ErrorSid, "", "", "invalid sid");
                            return;
                        }
                    }
                    if (command == TeacherPackageUpload && string.IsNullOrEmpty((string)header["LessionId"]))
                        header["LessionId"] = "lesson-" + Guid.NewGuid().ToString("N");
                    string item = Path.GetFileName((string)header["Item"]);
                    string file = UploadPath((string)header["LessionId"], item);
                    Reply(stream, ValidationSucceed, Path.GetFileNameWithoutExtension(item), Path.GetExtension(item).TrimStart('.'), "ready");

                    long size = (long)header["FileSize"];
                    using (var output = new FileStream(file, (long)header["UploadMethod"] == 1 ? FileMode.Append : FileMode.Create))
                    {
                        var buffer = new byte[81920];
                        while (size > 0)
                        {
                            int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, size));
                            if (read <= 0)
                                throw new IOException("upload ended early");
                            output.Write(buffer, 0, read);
                            size -= read;
                        }
                    }
                    lock (_data)
                    {
                        List("uploads").Add(new JObject
                        {
                            ["command"] = command,
                            ["lessonid"] = (string)header["LessionId"],
                            ["sid"] = (string)header["SID"],
                            ["name"] = item,
                            ["size"] = new FileInfo(file).Length,
                        });
                        if (command == TeacherPackageUpload)
                            KeepLessonPackage((string)header["LessionId"], file);
                        File.WriteAllText(_dataFile, _data.ToString());
                    }
                    Reply(stream, UploadSucceed, command == TeacherPackageUpload ? (string)header["LessionId"] : "ok");
                }
                catch (IOException e)
                {
                    Console.Error.WriteLine("upload: " + e.Message);
                }
            }
        }

        /// <summary>
        /// One reply in one write: the code and its strings.
        /// </summary>
        private static void Reply(Stream stream, int code, params string[] texts)
        {
            var reply = new MemoryStream();
            WriteInt(reply, code, 4);
            foreach (string text in texts)
                WriteText(reply, text);
            stream.Write(reply.ToArray(), 0, (int)reply.Length);
        }

        private static byte[] ReadBytes(Stream stream, long count)
        {
            var bytes = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(bytes, done, (int)count - done);
                if (read <= 0)
                    throw new IOException("connection closed");
                done += read;
            }
            return bytes;
        }

        private static long ReadInt(Stream stream, int size)
        {
            long value = 0;
            foreach (byte b in ReadBytes(stream, size))
                value = (value << 8) | b;
            return size == 2 ? (short)value : size == 4 ? (int)value : value;
        }

        private static void WriteInt(Stream stream, long value, int size)
        {
            for (int i = size - 1; i >= 0; i--)
                stream.WriteByte((byte)(value >> (i * 8)));
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            WriteInt(stream, bytes.Length, 2);
            stream.Write(bytes, 0, bytes.Length);
        }

        #endregion

        #region data

        private string UploadPath(string lessonId, string name)
        {
            string folder = Path.Combine(_dataDir, "uploads", Path.GetFileName(lessonId));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Path.GetFileName(name));
        }

        /// <summary>
        /// An uploaded lesson package becomes the lesson's package that getfile.shtml serves.
        /// </summary>
        private void KeepLessonPackage(string lessonId, string file)
        {
            string relative = "lessons/" + Path.GetFileName(lessonId) + ".tbp";
            string kept = Path.Combine(_dataDir, "files", "lessons", Path.GetFileName(lessonId) + ".tbp");
            Directory.CreateDirectory(Path.GetDirectoryName(kept));
            File.Copy(file, kept, true);
            Lesson(lessonId)["tbp"] = relative;
        }

        private JObject Section(string name)
        {
            return (JObject)(_data[name] ?? (_data[name] = new JObject()));
        }

        private JArray List(string name)
        {
            return (JArray)(_data[name] ?? (_data[name] = new JArray()));
        }

        private JObject Class(string classId)
        {
            var found = Section("classes")[classId] as JObject;
            if (found == null)
                throw new CloudError("no class " + classId);
            return found;
        }

        private JObject Lesson(string lessonId)
        {
            JObject lessons = Section("lessons");
            return (JObject)(lessons[lessonId] ?? (lessons[lessonId] = new JObject()));
        }

        private static string Required(JObject p, string name)
        {
            string value = (string)p[name];
            if (string.IsNullOrEmpty(value))
                throw new CloudError(name + " is required");
            return value;
        }

        private class CloudError : Exception
        {
            public CloudError(string message) : base(message)
            {
            }
        }

        #endregion
    }
}
