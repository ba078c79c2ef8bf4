/*
 * Holds message shapes, shared static state and helper routines for the application. SidMessage
 * and CommonMessage carry the same fields, except that only CommonMessage has rsid. Tb5DataHelper
 * keeps process-wide static values (a per-run temp work folder and the paths derived from it, plus
 * ids that any caller may set and read). It also finds the application executable, downloads files
 * with a retry, copies directory trees and formats byte counts. ProcessToolHelper looks up a
 * process's parent through WMI.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using WelneZo.TBPUploadLib;
using System.Threading;
using System.Management;
using Ionic.Zip;
using TRACEBoard.Logger;
using System.Security.Cryptography;

namespace WelneZo
{
    /// <summary>
    /// Plain property bag with no validation; rparams is typed object, so it can hold any payload
    /// shape.
    /// </summary>
    public class SidMessage
    {
        private string _rpver;
        public string rpver
        {
            get { return _rpver; }
            set { _rpver = value; }
        }

        private int _rpid;
        public int rpid
        {
            get { return _rpid; }
            set { _rpid = value; }
        }

        private string _rkey;
        public string rkey
        {
            get { return _rkey; }
            set { _rkey = value; }
        }

        private long _rmsgid;

        public long rmsgid
        {
            get { return _rmsgid; }
            set { _rmsgid = value; }
        }

        private object _rparams;
        public object rparams
        {
            get { return _rparams; }
            set { _rparams = value; }
        }

    }

    /// <summary>
    /// Same fields as SidMessage plus rsid.
    /// </summary>
    public class CommonMessage
    {
        private string _rpver;
        public string rpver
        {
            get { return _rpver; }
            set { _rpver = value; }
        }

        private string _rsid;
        public string rsid
        {
            get { return _rsid; }
            set { _rsid = value; }
        }

        private int _rpid;
        public int rpid
        {
            get { return _rpid; }
            set { _rpid = value; }
        }

        private string _rkey;
        public string rkey
        {
            get { return _rkey; }
            set { _rkey = value; }
        }

        private long _rmsgid;

        public long rmsgid
        {
            get { return _rmsgid; }
            set { _rmsgid = value; }
        }

        private object _rparams;
        public object rparams
        {
            get { return _rparams; }
            set { _rparams = value; }
        }

    }

    public static class Tb5DataHelper
    {

        /// <summary>
        /// The random GUID segment is created once, when the type initializes, so each process gets
        /// its own folder under the temp path; the value ends with a separator.
        /// </summary>
        public static string TbpWorkFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "tb6tbpfiles") + Path.DirectorySeparatorChar;
        /// <summary>
        /// Static initializers run in textual order, so this line and the ones below must stay
        /// after TbpWorkFolder. If moved above it, they would read null and Path.Combine would
        /// throw during type initialization.
        /// </summary>
        public static string TbkMedia = Path.Combine(TbpWorkFolder, "lession/27B7581D4B4E44A3B781D711E0637011/media/").Replace('/', Path.DirectorySeparatorChar);
        /// <summary>
        /// GetDirectoryName on "&lt;temp&gt;\&lt;guid&gt;\tb6tbpfiles\" first drops the trailing
        /// separator and then the last segment, so the result is "&lt;temp&gt;\&lt;guid&gt;\".
        /// </summary>
        public static string TbpWorkTempPath = Path.GetDirectoryName(Path.GetDirectoryName(TbpWorkFolder)) + Path.DirectorySeparatorChar;

        public static string TbpWorkFolderClass = Path.Combine(TbpWorkFolder, "classdata/").Replace('/', Path.DirectorySeparatorChar);
        /// <summary>
        /// Resolves to "&lt;temp&gt;\&lt;guid&gt;\classdata\", a sibling of the work folder rather
        /// than a child of it.
        /// </summary>
        public static string TbpWorkFolderClassForTemp = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(TbpWorkFolder)), "classdata/").Replace('/', Path.DirectorySeparatorChar);

        public static string PointId = null;
        public static string PointName = "课时名称";
        /// <summary>
        /// ClassGroupId
        /// </summary>
        public static string ClassId = null;

        public static string AppCommProgramDataWork{
            get{
                // Recomputed on every read; the value ends with a separator.
                string acpdWorkPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "WelneZo") + Path.DirectorySeparatorChar;
                return acpdWorkPath;
            }
        }

        /// <summary>
        /// Tries three locations in turn and keeps the first hit: the running app's base directory,
        /// then "WelneZo" under Program Files (x86), then the open command registered for a file
        /// type. Returns null if none of them yields an existing file. Each stage swallows its own
        /// errors, so a failure falls through to the next stage.
        /// </summary>
        public static string GetWelneZoAppPath()
        {
            string result = null;

            try
            {
                string tbFileFullNameFromRunningFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WelneZo.exe");
                if (File.Exists(tbFileFullNameFromRunningFolder))
                {
                    result = tbFileFullNameFromRunningFolder;
                }
            }
            catch { }
            try
            {
                if (string.IsNullOrEmpty(result))
                {
                    string tbAppPathFromCoumon = (Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86), "WelneZo", "WelneZo.exe"));
                    if (File.Exists(tbAppPathFromCoumon))
                    {
                        result = tbAppPathFromCoumon;
                    }
                }
            }
            catch
            { }

            try
            {
                if (string.IsNullOrEmpty(result))
                {
                    try
                    {
                        // Registry.GetValue returns null when the key is missing, so ToString
                        // throws; the inner catch turns that into "not found".
                        var tbPathFromReg = Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\tbp_auto_file\shell\open\command", "", string.Empty).ToString();
                        if (!string.IsNullOrEmpty(tbPathFromReg))
                        {
                            tbPathFromReg = tbPathFromReg.Trim();
                            if (tbPathFromReg.Length > 0)
                            {
                                // Extracts the executable from the command line. For
                                // "\"C:\App\WelneZo.exe\" \"%1\"" the leading quote is trimmed and
                                // the text is cut at the next quote, giving C:\App\WelneZo.exe. An
                                // unquoted command is cut at the first space.
                                if (tbPathFromReg[0] == '"')
                                {
                                    tbPathFromReg = tbPathFromReg.TrimStart('"');
                                    if (tbPathFromReg.IndexOf("\"") > 0)
                                    {
                                        tbPathFromReg = tbPathFromReg.Substring(0, tbPathFromReg.IndexOf("\""));
                                    }
                                }
                                else
                                {
                                    if (tbPathFromReg.IndexOf(" ") > 0)
                                    {
                                        tbPathFromReg = tbPathFromReg.Substring(0, tbPathFromReg.IndexOf(" "));
                                    }
                                }
                            }
                        }
                        // Only a file that exists and whose name ends with WelneZo.exe
                        // (case-insensitive) is accepted.
                        if (File.Exists(tbPathFromReg) && tbPathFromReg.EndsWith("WelneZo.exe", StringComparison.InvariantCultureIgnoreCase))
                        {
                            result = tbPathFromReg;
                        }
                    }
                    catch
                    { }
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Returns true when the file is downloaded or is already present and larger than 50 KB.
        /// Otherwise it returns false after two failed attempts, and errors are logged rather than
        /// thrown.
        /// </summary>
        public static bool DownloadFile(string url, string path)
        {
            bool result = false;

            if (!Directory.Exists(Path.GetDirectoryName(path))) { Directory.CreateDirectory(Path.GetDirectoryName(path)); }
            if (File.Exists(path)) {
                FileInfo fi = new FileInfo(path);
                // Any existing file over 51200 bytes is treated as already downloaded and kept as
                // is; a smaller one is deleted, ignoring failures, and fetched again.
                if (fi.Length > 50 * 1024) return true;

                try
                {
                    File.Delete(path);
                }
                catch { }
            }
            // Allows two attempts; each failure decrements the counter. A success breaks out
            // before the 500 ms pause, so the pause only follows failures.
            int trytime = 2;
            do
            {
                try
                {
                    using (WebClient wc = new WebClient { Proxy = null }) {
                        string urlOriginal = url;

                        
                        // Rewrites the first "_s." marker in the address, e.g. "pic_s.jpg" becomes
                        // "pic_m.jpg". Because url itself is reassigned, a retry reuses the
                        // rewritten address, and the failure log records that form.
                        if (url.Contains("_s.")) url = url.Replace("_s.", "_m.");
                        wc.DownloadFile(url, path);

                        TestLog.WriteLogAndRow(string.Format("[{0}]", urlOriginal), "下载原始地址", "3173");
                        TestLog.WriteLogAndRow(string.Format("[{0}]", url), "下载修改后地址", "3174");
                    }
                    

                    result = true;
                    break;
                }
                catch (Exception dwex)
                {
                    TestLog.WriteLogAndRow(url, "学习中心提供Url地址；public static bool DownloadFile(string url, string path)", "2586");
                    TestLog.WriteLogAndRow(dwex.Message + dwex.Source + dwex.StackTrace, "public static bool DownloadFile(string url, string path)", "2586");
                    trytime--;
                }
                System.Threading.Thread.Sleep(500);
            } while (trytime > 0);

            return result;
        }

        /// <summary>
        /// 复制目录
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        public static void CopyDir(string sourceDirName, string destDirName)
        {
            if (sourceDirName[sourceDirName.Length - 1] != Path.DirectorySeparatorChar)
                sourceDirName += Path.DirectorySeparatorChar;
            if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                destDirName += Path.DirectorySeparatorChar;

            if (!Directory.Exists(sourceDirName)) return;

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            string[] files = Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                File.Copy(file, destDirName + Path.GetFileName(file), true);
            }
            string[] directories = Directory.GetDirectories(sourceDirName);
            foreach (string directory in directories)
            {
                CopyDir(directory, destDirName + Path.GetFileName(directory));
            }
        }

        /// <summary>
        /// CourseId
        /// </summary>
        public static string CourseId = null;
        private static string _Rsid = null;
        /// <summary>
        /// sid
        /// </summary>
        public static string Rsid
        {
            get {
                return _Rsid;
            }
            set {
                _Rsid = value;
            }
        }

        #region System.IO

        /// <summary>
        /// 检测大小，确定返回大小单位
        /// </summary>
        /// <param name="fileLength">长度byte</param>
        /// <param name="digits">小数点位数</param>
        /// <param name="spltChar">分割字符</param>
        /// <returns></returns>
        public static  string ConvertFileSize(long fileLength,int digits=1,string spltChar="")
        {
            string lenthString = string.Empty;

            if (fileLength < 1024)
            {
                lenthString = string.Format("{0}{1}B", (fileLength), spltChar);
            }
            else if (fileLength < 1024 * 1024)
            {
                lenthString = string.Format("{0}{1}KB", Math.Round(fileLength * 1.0 / 1024.0, digits), spltChar);
            }
            else if (fileLength < 1024 * 1024 * 1024)
            {
                lenthString = string.Format("{0}{1}MB", Math.Round(fileLength * 1.0 / 1024.0 / 1024.0, digits), spltChar);
            }
            else if (fileLength < Math.Pow(1024,4))
            {
                lenthString = string.Format("{0}{1}GB", Math.Round(fileLength * 1.0 / 1024.0 / 1024.0/1024.0, digits), spltChar);
            }
            else
            {
                lenthString = string.Format("{0}{1}TB", Math.Round(fileLength * 1.0 / 1024.0 / 1024.0 / 1024.0/1024.0, digits), spltChar);
            }

            return lenthString;
        }
        #endregion


        /// <summary>
        /// Starts with a fixed default until a caller assigns a value.
        /// </summary>
        private static string _TeacherSid = "YOUR_TEACHER_SID";

        public static string TeacherSid
        {
            get { return _TeacherSid; }
            set { _TeacherSid = value; }
        }

        /// <summary>
        /// Starts with a fixed default until a caller assigns a value.
        /// </summary>
        private static string _LessionId = "149512b970da4ed2a2ad69ab36d0dce9";

        public static string LessionId
        {
            get { return _LessionId; }
            set { _LessionId = value; }
        }
    }

    public class ProcessToolHelper
    {
        /// <summary>
        /// Queries Win32_Process for the given id and reads ParentProcessID from the first match.
        /// Returns null when there is no match, the parent id is 0, or any step throws, for example
        /// when the parent has already exited and GetProcessById fails.
        /// </summary>
        public static Process GetParentProcessInfo(int processID)
        {
            Process result = null;
            try
            {
                var classNameSearch = "Select * From Win32_Process Where ProcessId=" + processID;
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(classNameSearch))
                using (ManagementObjectCollection managementObjects = searcher.Get())
                {
                    var parentProssId = 0;
                    foreach (ManagementObject managementObject in managementObjects)
                    {
                        parentProssId = Convert.ToInt32(managementObject["ParentProcessID"]);
                        break;
                    }
                    if (parentProssId != 0)
                    {
                        result = Process.GetProcessById(parentProssId);
                    }
                }
            }
            catch { }

            return result;
        }
    }

    /// <summary>
    /// 分组信息
    /// </summary>
    public class ClassGroupItem
    {
        private string _presurl;
        public string presurl
        {
            get { return _presurl; }
            set { _presurl = value; }
        }
        private long _puploadtime;
        public long puploadtime
        {
            get { return _puploadtime; }
            set { _puploadtime = value; }
        }

    }

    /// <summary>
    /// Parameter bag with no behavior; bookhandle is a long, and online and mode are ints whose
    /// meanings the code here does not define.
    /// </summary>
    public class StartClassParam
    {
        private string _lessionid;
        public string lessionid
        {
            get { return _lessionid; }
            set { _lessionid = value; }
        }
        private string _teacherid;
        public string teacherid
        {
            get { return _teacherid; }
            set { _teacherid = value; }
        }
        private string _teachersid;
        public string teachersid
        {
            get { return _teachersid; }
            set { _teachersid = value; }
        }
        private string _pack;
        public string pack
        {
            get { return _pack; }
            set { _pack = value; }
        }
        private string _workingdir;
        public string workingdir
        {
            get { return _workingdir; }
            set { _workingdir = value; }
        }
        private long _bookhandle;
        public long bookhandle
        {
            get { return _bookhandle; }
            set { _bookhandle = value; }
        }
        private int _online;
        public int online
        {
            get { return _online; }
            set { _online = value; }
        }
        private int _mode;
        public int mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
    }

    public class GetClassState
    {
        private string _lessonid;
        public string lessonid
        {
            get { return _lessonid; }
            set { _lessonid = value; }
        }
    }
    /// <summary>
    /// 选择Tbp时的参数
    /// </summary>
    public class TbpOpenSelectParameters
    {
        /// <summary>
        /// Tbp的来源，
        /// </summary>
        public TBPStemFromTypes TBPStemFrom { get; set; }
        /// <summary>
        /// Tbp机器人要打开包的文件路径
        /// </summary>
        public string TBPFilePath { get; set; }

        /// <summary>
        /// Tbp的课节基本信息，发布课件时 可获得课件的基本信息
        /// </summary>
        public PrepareLessonsInfoEntity PLInfo { get; set; }
    }
}
