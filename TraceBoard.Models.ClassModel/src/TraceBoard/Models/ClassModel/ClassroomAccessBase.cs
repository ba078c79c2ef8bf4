/*
 * Stages a lesson's files from its working directory into a folder per lesson and current code
 * under a shared class directory, and reports package results through events. Init must run first:
 * it casts the passed object to the class info, reads the class directory from ClassConfig and
 * caches Global.Instance. ReadPackageConfig and ReadPackage build their destinations from that
 * state and copy with CopyFile and CopyDir. ReadPackage then raises a ready or error event. Logon,
 * sid lookup and class-data loading are left to subclasses.
 */
using System;
using System.IO;
using System.Text;
using TRACEBoard.Logger;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel
{
    public abstract class ClassroomAccessBase : IClassroomAccess
    {
        protected WelneZoClassInfo _welneZoInfo;
        /// <summary>
        /// Static, so one value is shared by all instances, and each Init call overwrites it for
        /// every instance.
        /// </summary>
        protected static string _classDir;
        Global _global;

        public abstract Sid GetSid(string rosver, string rpubver, string rchannel);
        public abstract void InitClassData();
        public abstract UserInfo TeacherLogOn(long connectionId, string ip, string sid, string name, string pwd);
        public abstract Models.Data.User StudentLogOn(long connectionId, string ip, string sid, string name, string password, string pver);

        public string LessonId
        {
            get
            {
                // Returns empty rather than throwing when Init has not run or was given null.
                if (_welneZoInfo == null)
                    return string.Empty;
                return _welneZoInfo.LessionId;
            }
        }

        internal Global Global
        {
            get { return _global; }
        }

        public string TeacherId
        {
            get
            {
                if (_welneZoInfo == null)
                    return string.Empty;
                return _welneZoInfo.TeacherId;
            }
        }

        public virtual void Init(object data)
        {
            // A null argument leaves the info null, and the path-building methods below then throw
            // NullReferenceException. An object of another type makes this cast throw
            // InvalidCastException.
            _welneZoInfo = (WelneZoClassInfo)data;
            _classDir = ClassConfig.Instance.ClassDir;
            _global = Global.Instance;
        }

        /// <summary>
        /// Hold the rsid and user id from the latest ReadPackageConfig call.
        /// </summary>
        string _rsid = string.Empty;
        string _userId = string.Empty;
        /// <summary>
        /// Copies config.yjs and osinfo.txt into the class root, overwriting existing copies. It
        /// returns the config path even when the source file was missing and nothing was copied.
        /// </summary>
        public virtual string ReadPackageConfig(string rsid, string userId, string lessionId)
        {
            _rsid = rsid;
            _userId = userId;
            // For example, class dir "C:\cls", lesson "L1" and current code "A" give
            // "C:\cls\L1\A".
            string classRoot = Path.Combine(_classDir, _welneZoInfo.LessionId, Global.Instance.Current.Code);
            string src = _welneZoInfo.WorkingDir;

            this.CopyFile(src, classRoot, "config.yjs");
            this.CopyFile(src, classRoot, "osinfo.txt");

            return Path.Combine(classRoot, "config.yjs");
        }
        /// <summary>
        /// 读取特定Package包(含试题),并返回该包在本地的存储地址
        /// </summary>
        public virtual string ReadPackage(string packId, string packType)
        {
            // Adds the package type and id to the class root, so "C:\cls\L1\A" with type
            // "selfprobe" and id "p7" gives "C:\cls\L1\A\selfprobe\p7". This path is returned
            // whether or not the copy happened, so callers learn the outcome only from the two
            // events.
            var destDir = Path.Combine(_classDir, _welneZoInfo.LessionId, Global.Instance.Current.Code, packType, packId);

            string srcDir = Path.Combine(_welneZoInfo.WorkingDir, packType, packId);
            if (Directory.Exists(srcDir))
            {
                this.CopyDir(srcDir, destDir);

                // Only these two package types get their HTML rewritten, and only top-level files
                // in destDir, because EnumerateFiles defaults to the top directory.
                if (packType == "selfprobe" || packType == "groupprobe")
                {
                    var files = Directory.EnumerateFiles(destDir, "*.html");
                    foreach (var f in files)
                    {
                        // Replaces every "/L1" with "/L1/A", so a link "/L1/img.png" becomes
                        // "/L1/A/img.png", the code-specific copy. WriteAllText without an
                        // encoding writes UTF-8.
                        var text = File.ReadAllText(f, Encoding.UTF8).Replace(string.Format("/{0}", _welneZoInfo.LessionId), string.Format("/{0}/{1}", _welneZoInfo.LessionId, Global.Instance.Current.Code));
                        File.WriteAllText(f, text);
                    }
                }

                this.FirePackageDownloaded(new PackageEventArgs() { PackageId = packId, PackageType = packType, Status = "Ready" });
            }
            else
            {
                // A missing source directory creates nothing at the destination and raises only
                // this error event.
                this.FirePackageDownloadError(new PackageEventArgs() { PackageId = packId, PackageType = packType, Status = "Error" });
            }
            return destDir;
        }

        public event EventHandler<PackageEventArgs> PackageDownloaded;
        public event EventHandler<PackageEventArgs> PackageDownloadError;
        public event EventHandler<PreviousHomeworkContentEventArgs> PreviousHomeworkContentDownloaded;
        public event EventHandler<PreviousHomeworkResultEventArgs> PreviousHomeworkResultDownloaded;
        public event EventHandler<PreviousGuidanceResultEventArgs> PreviousGuidanceResultDownloaded;
        public event EventHandler<StudentEventArgs> ClassStudentDownloaded;
        public event EventHandler ClassStudentsDownloadCompleted;
        public event EventHandler<ClassGroupEventArgs> ClassGroupDownloaded;
        public event EventHandler ClassDataProcessComplated;

        /// <summary>
        /// Each Fire helper checks for subscribers first, so raising an event with no handlers does
        /// nothing.
        /// </summary>
        internal void FirePackageDownloaded(PackageEventArgs e)
        {
            if (PackageDownloaded != null)
                PackageDownloaded(this, e);
        }
        internal void FirePreviousHomeworkContentDownloaded(PreviousHomeworkContentEventArgs e)
        {
            if (PreviousHomeworkContentDownloaded != null)
                PreviousHomeworkContentDownloaded(this, e);
        }
        internal void FireClassStudentDownloaded(StudentEventArgs e)
        {
            if (ClassStudentDownloaded != null)
                ClassStudentDownloaded(this, e);
        }
        internal void FireClassStudentsDownloaded()
        {
            // Handlers receive null rather than EventArgs.Empty.
            if (ClassStudentsDownloadCompleted != null)
                ClassStudentsDownloadCompleted(this, null);
        }
        internal void FireClassGroupDownloaded(ClassGroupEventArgs e)
        {
            if (ClassGroupDownloaded != null)
                ClassGroupDownloaded(this, e);
        }
        internal void FirePreviousHomeworkResultDownloaded(PreviousHomeworkResultEventArgs e)
        {
            if (PreviousHomeworkResultDownloaded != null)
                PreviousHomeworkResultDownloaded(this, e);
        }
        internal void FirePreviousGuidanceResultDownloaded(PreviousGuidanceResultEventArgs e)
        {
            if (PreviousGuidanceResultDownloaded != null)
                PreviousGuidanceResultDownloaded(this, e);
        }
        internal void FirePackageDownloadError(PackageEventArgs e)
        {
            if (PackageDownloadError != null)
                PackageDownloadError(this, e);
        }
        internal void FireClassDataProcessCompleted(EventArgs e)
        {
            if (ClassDataProcessComplated != null)
                ClassDataProcessComplated(this, e);
        }

        /// <summary>
        /// Creates destDir even when the source file is absent, then copies with overwrite. Any
        /// exception is logged by message only and swallowed.
        /// </summary>
        protected void CopyFile(string srcDir, string destDir, string fileName)
        {
            try
            {
                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }
                if (File.Exists(Path.Combine(srcDir, fileName)))
                    File.Copy(Path.Combine(srcDir, fileName), Path.Combine(destDir, fileName), true);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
        }

        /// <summary>
        /// Recursive copy with overwrite. A failure on one file is logged and the loop moves on,
        /// but errors from GetFiles or GetDirectories, such as a missing srcDir, reach the caller.
        /// </summary>
        protected void CopyDir(string srcDir, string destDir)
        {
            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }
            String[] Files = Directory.GetFiles(srcDir, "*.*");
            foreach (string file in Files)
            {
                try
                {
                    // Files whose full path, trimmed, is 255 characters or longer are skipped
                    // without a log entry.
                    if (file.Trim().Length < 255)
                        File.Copy(file, Path.Combine(destDir, Path.GetFileName(file)), true);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(string.Format("拷贝文件出错，文件名：{0}", file));
                    Logger.Instance.Error(ex.Message);
                }
            }

            String[] dirs = Directory.GetDirectories(srcDir);
            for (int i = 0; i < dirs.Length; i++)
            {
                String dirName = Path.GetFileName(dirs[i]);
                // Each subdirectory is recreated under destDir with the same name before its
                // contents are copied.
                CopyDir(dirs[i], Path.Combine(destDir, dirName));
            }
        }
    }
}
