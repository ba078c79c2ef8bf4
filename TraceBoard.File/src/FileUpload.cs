/*
 * Takes uploaded files for a lesson, stores them under the folder from UploadSettings, unpacks
 * them and reports a Result or FileBlockUpladResult state. A file comes in one of two ways. It can
 * come in one multipart POST to Upload, where MultipartParser pulls out a zip before extraction.
 * It can also come in chunks: BenginUpload hands out an id, UploadData writes each chunk at its
 * offset into <id>.zip, and EndUpload unpacks that zip. Both unpacking paths use IsInsideFolder to
 * refuse zip entries whose paths leave the target folder, and for tbk files they save the first
 * page's thumbnail under the same name ending in .jpg.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Web;
using System.Web.Routing;

using System.Drawing;
using Ionic.Zip;
using WelneZo;

using System.Collections.Generic;

using TRACEBoard.Logger;

using Newtonsoft.Json;

namespace TraceBoard.File
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run requests concurrently, so any state shared across
    /// calls has to be guarded, as lockToJpg is.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class FileUpload : IFileUpload
    {
        /// <summary>
        /// Liveness check that always answers Succeed and touches no files.
        /// </summary>
        public Result Ping()
        {                       
            Result r = new Result();
            r.state = UploadState.Succeed;
            return r;
        }

        /// <summary>
        /// Maps the JSON text at GetQRCodePath onto ClassInfo by property name; properties missing
        /// from the file stay null, and read or parse errors are not caught here.
        /// </summary>
        public ClassInfo GetQRCode()
        {
            string json = string.Empty;
            string path = UploadSettings.GetQRCodePath();
            json = System.IO.File.ReadAllText(path);
            return JsonConvert.DeserializeObject<ClassInfo>(json);
        }

        public Result Upload(string lessonId, string filetype, Stream stream)//图片上传
        {
            Result r = new Result();
            r.state = UploadState.Succeed;
            if (string.IsNullOrEmpty(lessonId))
            {
                r.state = UploadState.InvalidLessonId;
                return r;
            }

            // GetRoot throws ArgumentException for a lessonId that resolves outside the data root;
            // it runs before any try block, so that exception is not turned into a state.
            string root = UploadSettings.GetRoot(lessonId);
            // Format "N" gives 32 hex digits, so each upload gets its own zip name and extraction
            // folder inside the lesson folder.
            string uid = Guid.NewGuid().ToString("N");
            string zipname = string.Format("{0}.zip", uid);
            string zippath = Path.Combine(root, zipname);

            string filepath = string.Empty;

            string folder = Path.Combine(root, uid);

            try
            {
                // The parser holds the whole body in memory; Success is false unless a part with
                // both Content-Type and filename and a closing boundary is found.
                var multiPartStream = new MultipartParser(stream);
                if (multiPartStream.Success)
                {
                    TRACEBoard.Logger.Logger.Instance.Error("saving file");
                    using (FileStream file = System.IO.File.Create(Path.Combine(root, zipname)))
                    {
                        file.Write(multiPartStream.FileContents, 0, multiPartStream.FileContents.Length);
                        file.Close();
                    }
                }
                else
                {
                    r.state = UploadState.UploadError;
                    return r;
                }
            }
            catch (Exception)
            {
                r.state = UploadState.UploadError;
                return r;
            }

            try
            {
                using (ZipFile zf = ZipFile.Read(zippath))
                {
                    foreach (ZipEntry e in zf)
                    {
                        string ext = Path.GetExtension(e.FileName).ToLower();
                        ext.Trim('.');

                        // Each entry is checked just before it is extracted, so earlier entries
                        // stay on disk when a later one such as "../x.jpg" points outside folder.
                        if (!IsInsideFolder(folder, System.IO.Path.Combine(folder, e.FileName)))
                        {
                            r.state = UploadState.DecompressdError;
                            return r;
                        }

                        // Only the latest entry is kept, so the steps below work on the archive's
                        // last entry; an empty archive leaves filepath empty.
                        filepath = System.IO.Path.Combine(folder, e.FileName);
                        e.Extract(folder, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            catch (Exception)
            {
                r.state = UploadState.DecompressdError;
                return r;
            }


            //保存预览图
            try
            {
                // Worked cases: "ejpg_270" gives 270 / 90 % 4 = 3, Rotate270FlipNone, and
                // "ejpg_450" wraps to 5 % 4 = 1, Rotate90FlipNone; an entry that cannot be loaded
                // as a bitmap ends in ConvertImageError.
                if (filetype.Contains("ejpg"))
                {
                    string angle = filetype.Substring(filetype.IndexOf('_') + 1);
                    int degrees;
                    Bitmap btm = new Bitmap(filepath);
                    // "ejpg_90" turns the image 90 degrees clockwise; without an angle it turns 180.
                    btm.RotateFlip(int.TryParse(angle, out degrees) ? (RotateFlipType)(degrees / 90 % 4) : RotateFlipType.Rotate180FlipNone);
                    // The rotated copy gets a new tick-based name, so the extracted original stays
                    // and filepath now points at the copy.
                    filepath = System.IO.Path.Combine(folder, System.DateTime.Now.Ticks.ToString() + ".jpg");

                    btm.Save(filepath);  
                }

                lock (lockToJpg)
                {
                    // Takes the text after the last dot, "tbk" for "a.tbk"; an empty filepath
                    // gives LastIndexOf -1, so the empty string is used, no thumbnail is made and
                    // Succeed returns with an empty filepath.
                    string postfix = filepath.Substring(filepath.LastIndexOf('.') + 1);

                    if (postfix == ".tbk" || postfix == "tbk")
                    {
                        SvgDocument doc = SvgDocument.FromFile(filepath);
                        if (doc == null)
                        {
                            r.state = UploadState.ConvertImageError;
                            return r;
                        }
                        if (doc.Count <= 0)
                        {
                            r.state = UploadState.ConvertImageError;
                            return r;
                        }

                        // "x.tbk" yields "x.jpg" in the same folder, while r.filepath still names
                        // the .tbk file.
                        using (var image = doc[0].ThumbnailImage)
                        {
                            image.Save(filepath.Replace(".tbk", ".jpg"));
                        }
                    }
                }


                r.filepath = filepath;
            }
            catch (Exception)
            {
                r.state = UploadState.ConvertImageError;
                return r;
            }

            return r;
        }

        /// <summary>
        /// Static, so every request and instance shares this one lock.
        /// </summary>
        private static object lockToJpg = new object();

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks every entry before writing anything, so one escaping entry means nothing is
        /// extracted; false also covers any exception.
        /// </summary>
        public static bool UnzipCallBack(string zpath,string topath)
        {
            try
            {
                using (ZipFile zf = new ZipFile(zpath))
                {
                    foreach (ZipEntry e in zf)
                    {
                        if (!IsInsideFolder(topath, Path.Combine(topath, e.FileName)))
                        {
                            return false;
                        }
                    }
                    zf.ExtractAll(topath, ExtractExistingFileAction.OverwriteSilently);
                }
               
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Only creates a new id; no file exists until the first UploadData call writes
        /// &lt;id&gt;.zip.
        /// </summary>
        public FileId BenginUpload(string lessionId)
        {
            FileId fid = new FileId();
            fid.id = Guid.NewGuid().ToString("N");
            return fid;
        }

        public FileBlockUpladResult UploadData(string lessonId, string id, string strOffset, Stream stream)
        {
            FileBlockUpladResult r = new FileBlockUpladResult();
            r.state = UploadDataState.Succeed;
            long offset = 0;

            // long.TryParse accepts "-5"; that passes the length check below, then Seek throws and
            // the catch reports UploadError.
            if (!long.TryParse(strOffset, out offset))
            {
                r.state = UploadDataState.OffsetError;
                return r;
            }

            string root = UploadSettings.GetRoot(lessonId);

            string zipname = string.Format("{0}.zip", id);

            // An id such as "..\x" would put the zip outside the lesson folder and is refused.
            if (!IsInsideFolder(root, Path.Combine(root, zipname)))
            {
                r.state = UploadDataState.UploadError;
                return r;
            }

            try
            {
                // OpenOrCreate makes an empty file for the first chunk; a first chunk with an
                // offset above 0 then fails the length check and leaves that empty file.
                using (var file = System.IO.File.Open(Path.Combine(root, zipname), FileMode.OpenOrCreate))
                {
                    // The offset may equal the length (append) or be smaller (overwrite), never
                    // larger, so the file has no gaps.
                    if (file.Length < offset)
                    {
                        r.state = UploadDataState.OffsetError;
                        return r;
                    }

                    file.Seek(offset, SeekOrigin.Begin);

                    // Overwriting never shortens the file: length 100, offset 50 and a 20-byte
                    // chunk replace bytes 50 to 69, and the length stays 100.
                    stream.CopyTo(file);

                    file.Close();
                }
            }
            catch (Exception)
            {
                r.state = UploadDataState.UploadError;
                return r;
            }

            return r;
        }

        /// <summary>
        /// Finishes a chunked upload: confirms the paths lie within the lesson folder and the zip
        /// exists, extracts into root/&lt;id&gt;, deletes the zip and makes a thumbnail for tbk.
        /// </summary>
        public Result EndUpload(string lessonId, string filetype, string id)
        {
            Result r = new Result();
            r.state = UploadState.Succeed;

            string root = UploadSettings.GetRoot(lessonId);
            string zipname = string.Format("{0}.zip", id);
            string zippath = Path.Combine(root, zipname);

            string filepath = string.Empty;

            string folder = Path.Combine(root, id);

            // An empty id makes folder equal root itself, which IsInsideFolder does not count as
            // inside, so this also gives FileNotFound.
            if (!IsInsideFolder(root, zippath) || !IsInsideFolder(root, folder))
            {
                r.state = UploadState.FileNotFound;
                return r;
            }

            if (!System.IO.File.Exists(zippath))
            {
                r.state = UploadState.FileNotFound;
                return r;
            }

            try
            {
                using (ZipFile zf = ZipFile.Read(zippath))
                {
                    foreach (ZipEntry e in zf)
                    {
                        string ext = Path.GetExtension(e.FileName).ToLower();
                        string postfix = ext.Trim('.');
                        // Matching ignores case: filetype "TBK" accepts "page.tbk", but a
                        // "readme.txt" stops with FileTypeNotMatch after earlier entries were
                        // extracted.
                        if (postfix != filetype.ToLower())
                        {
                            r.state = UploadState.FileTypeNotMatch;
                            return r;
                        }
                        if (!IsInsideFolder(folder, System.IO.Path.Combine(folder, e.FileName)))
                        {
                            r.state = UploadState.DecompressdError;
                            return r;
                        }
                        filepath = System.IO.Path.Combine(folder, e.FileName);
                        e.Extract(folder, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                // Deleted only after every entry is extracted, so after a failure above the zip
                // stays for another EndUpload with the same id.
                System.IO.File.Delete(zippath);
            }
            catch (Exception)
            {
                r.state = UploadState.DecompressdError;
                return r;
            }

            //保存预览图
            try
            {
                if (filetype.ToLower() == "tbk")
                {
                    SvgDocument doc = SvgDocument.FromFile(filepath);
                    if (doc == null)
                    {
                        r.state = UploadState.ConvertImageError;
                        return r;

                    }
                    if (doc.Count <= 0)
                    {
                        r.state = UploadState.ConvertImageError;
                        return r;
                        
                    }

                    using (var image = doc[0].ThumbnailImage)
                    {
                        image.Save(filepath.Replace(".tbk", ".jpg"));
                    }
                }

                r.filepath = filepath;
            }
            catch (Exception)
            {
                r.state = UploadState.ConvertImageError;
                return r;
            }

            return r;
        }

    }

    /// <summary>
    /// Registers the service on the empty route prefix, so the UriTemplates such as "upload/ping"
    /// sit directly under the application root.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RouteTable.Routes.Add(new ServiceRoute("", new WebServiceHostFactory(), typeof(FileUpload)));
        }
    }

    /// <summary>
    /// filepath is set only when state is Succeed.
    /// </summary>
    public class Result
    {
        public UploadState state { get; set; }
        public string filepath { get; set; }
    }

    public class ClassInfo
    {
        public string pip { get; set; }
        public string pservername { get; set; }
        public string pserverid { get; set; }
        public string piinum { get; set; }
        public string pteacherid { get; set; }
        public string pteachername { get; set; }
        public string pclassname { get; set; }
        public string pclassid { get; set; }
        public string pmode { get; set; }
        public string pcode { get; set; }
    }

    /// <summary>
    /// Members number from 1 (Succeed) to 7 (FileNotFound); 0 is not a named state.
    /// </summary>
    public enum UploadState
    {
        Succeed = 1,
        UploadError,
        DecompressdError,
        InvalidLessonId,
        ConvertImageError,
        FileTypeNotMatch,
        FileNotFound,
    }

    public class FileId
    {
        public string id { get; set; }
    }

    public class FileBlockUpladResult
    {
        public UploadDataState state { get; set; }
    }

    /// <summary>
    /// Numbers 1 (Succeed) to 3 (UploadError); only UploadData returns it.
    /// </summary>
    public enum UploadDataState
    {
        Succeed = 1,
        OffsetError,
        UploadError,
    }
}
