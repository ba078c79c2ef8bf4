/*
 * Holds the state of the current class session as one shared object: the lesson, its
 * configuration, the teacher and the students. It also decides which data source serves the
 * session. The user properties open a new DataContext on every read and return detached results,
 * so each read reflects the database at that moment. The constructor attaches the same download
 * handlers to both the online and offline sources. Initialize then picks one of those sources by
 * class mode and calls Init on it with the ids from Current, so Current must hold the lesson
 * first. Clear and DeInitialize reset the lesson and the cached teacher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.Entity;
using TraceBoard.Core;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using System.Threading;
using TRACEBoard.Logger;
using TraceBoard.Internationality;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Net.Sockets;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 全局信息
    /// </summary>
    internal partial class Global
    {
        /// <summary>
        /// 当前幻灯片的序号
        /// </summary>
        public int CurrentPageActivityIndex
        {
            get { return _curentPageActivityIndex; }
            set { this._curentPageActivityIndex = value; }
        }
        private object syncResum = new object();
        private object syncReadJson = new object();
        private object syncTbk2Jpg = new object();
        private object syncViewPackageCount = new object();
        private object syncEvaluate = new object();
        /// <summary>
        /// Empty means the teacher has not been resolved yet; the Teacher getter uses this to
        /// choose between a search by lesson and a lookup by key.
        /// </summary>
        private string _teacherid = string.Empty;
        /// <summary>
        /// Starts at 1, so the first page index is 1 until a caller sets another value.
        /// </summary>
        private int _curentPageActivityIndex = 1;
        /// <summary>
        /// Points at OfflineUtil after construction and is switched by Initialize according to the
        /// class mode.
        /// </summary>
        private IClassroomAccess classroomInstance;

        /// <summary>
        /// 上课模式
        /// </summary>
        public BeginClassMode ClassModeType;
       
        /// <summary>
        /// 当前上课教师本机ip，
        /// </summary>
        public string TeacherAddress
        {
            get
            {
                // Waits at most 2000 ms for the read lock; if it is not granted the getter returns
                // an empty string, so an empty result can mean either an unset address or a
                // timeout.
                if (_readWriterLocker.TryEnterReadLock(2000))
                {
                    try { return _teacherAddress; }
                    finally { _readWriterLocker.ExitReadLock(); }
                }

                return string.Empty;
            }
            set
            {
                // If the write lock is not obtained within 2000 ms the assignment is skipped and
                // no error is raised, so the old address stays in place.
                if (_readWriterLocker.TryEnterWriteLock(2000))
                {
                    try { _teacherAddress = value; }
                    finally { _readWriterLocker.ExitWriteLock(); }
                }
            }
        }

        /// <summary>
        /// 当前课程的教师信息
        /// </summary>
        public User Teacher
        {
            get
            {
                // Serializes reads of Teacher so two callers cannot both run the first lookup and
                // overwrite _teacher and _teacherid at the same time.
                lock (this)
                {
                    using (TraceBoard.Models.ClassModel.Data.DataContext dbContext = new ClassModel.Data.DataContext())
                    {
                        // On the first read, takes the first teacher-type user whose LessionId
                        // equals the current lesson's and remembers its UserId; if none matches,
                        // _teacherid stays empty and the search runs again on the next read.
                        if (string.IsNullOrEmpty(_teacherid))
                        {
                            _teacher = dbContext.Users.FirstOrDefault(u => u.UserType == (int)UserType.Teacher && u.LessionId == Current.LessionId);
                            if (_teacher != null)
                            {
                                _teacherid = _teacher.UserId;
                            }
                        }
                        else
                        {
                            // Later reads look the teacher up by key with Find in a new context,
                            // so the result comes fresh from the database each time rather than
                            // from _teacher.
                            _teacher = dbContext.Users.Find(_teacherid);
                            if (_teacher != null)
                            {
                                _teacherid = _teacher.UserId;
                            }
                        }
                        return _teacher;
                    }
                }
            }
        }

        /// <summary>
        /// 是否课堂中
        /// </summary>
        public ClassMode IsOnline
        {
            get { return _online; }
            set { _online = value; }
        }

        /// <summary>
        ///课堂配置
        /// </summary>
        public ClassConfig Config { get; set; }

        /// <summary>
        /// 当前上课课节信息
        /// </summary>
        public Lession Current { get; set; }

        /// <summary>
        /// 当前课节允许访问的相关网站
        /// </summary>
        public List<ClassWebsites> ClassWebsites { get; set; }

        /// <summary>
        /// 缓存太简单的数据，如学生信息和教师信息
        /// </summary>
        public List<User> UserCached { get; set; }

        /// <summary>
        /// 当前播放场景的Uuid
        /// </summary>
        public string CurrentSceneId { get; set; }

        /// <summary>
        /// 当前登录设备的学生信息，而非班级内所有添加的学生信息
        /// </summary>
        public List<User> FirstUsers
        {
            get
            {
                using (var dbContext = new DataContext())
                {
                    try
                    {
                        // Teachers are included alongside students, and users with a null
                        // IpAddress are left out, which limits the list to users that have
                        // connected from a device; any query failure is logged and turned into an
                        // empty list.
                        return dbContext.Users.AsNoTracking().Where(u => (u.UserType == (int)UserType.Student || u.UserType == (int)UserType.Teacher) && u.IpAddress != null).ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error("获取学生信息失败，尚未有学生登录" + ex.Message);
                        return new List<User>();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike AllStudents, this also takes Vote-type users and does not filter on IpAddress, so
        /// students who never connected are included.
        /// </summary>
        public List<User> AllTypeStudents
        {
            get
            {
                using (var dbContext = new DataContext())
                {
                    try
                    {
                        //包括离线状态的学生
                        return dbContext.Users.Where(u => u.UserType == (int)UserType.Student || u.UserType == (int)UserType.Vote).AsNoTracking().ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error("获取学生信息失败，尚未有学生登录" + ex.Message);
                        return new List<User>();
                    }
                }
            }
        }

        /// <summary>
        /// 所有学生
        /// </summary>
        public List<User> AllStudents
        {
            get
            {
                using (var dbContext = new DataContext())
                {
                    try
                    {
                        //包括离线状态的学生
                        return dbContext.Users.AsNoTracking().Where(u => u.UserType == (int)UserType.Student && u.IpAddress != null).ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error("获取学生信息失败，尚未有学生登录" + ex.Message);
                        return new List<User>();
                    }
                }
            }
        }

        /// <summary>
        /// 获取在线的学生信息
        /// </summary>
        public List<User> OnlineStudents
        {
            get
            {
                using (var dbContext = new DataContext())
                {
                    try
                    {
                        // Adds the IsOnline check to the AllStudents filter, so only students
                        // currently marked online are returned.
                        return dbContext.Users.AsNoTracking().Where(u => u.UserType == (int)UserType.Student && u.IpAddress != null && u.IsOnline).ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error("获取学生信息失败，尚未有学生登录" + ex.Message);
                        return new List<User>();
                    }
                }
            }
        }

        /// <summary>
        /// WelneZo练功本客户端信息
        /// </summary>
        public User WelneZo
        {
            get
            {
                using (var dbContext = new DataContext())
                {
                    // Returns the first WelneZo-type user or null when none is stored; unlike the
                    // list properties, a query exception is not caught here.
                    return dbContext.Users.FirstOrDefault(u => u.UserType == (int)UserType.WelneZo);
                }
            }
        }

        #region 其它信息

        /// <summary>
        /// 作业提交、关闭等状态改变时使用的标记
        /// </summary>
        private object _syncSetStatus = new object();

        /// <summary>
        /// 其它线程播放时同对该线程所持有的同一资源进行转换时使用的标记
        /// </summary>
        private object _syncConvertHomeworkResultToImage = new object();

        /// <summary>
        /// TRACECloud的用户Id
        /// </summary>
        private string _cloudSid = string.Empty;

        /// <summary>
        /// 当前课程的所有参与学生。h2数据库可能会出现长连接，导致当前课程的参与学生数量为0
        /// </summary>
        private List<User> _currentLessionOnlineUsers = new List<User>();

        /// <summary>
        /// 教师机的IP地址（为了解决使用1.0.19客户端的教师登录电脑2.0.0.2客户端时出现IP地址作环回处理的问题，IpUtil.IsLocalIp）
        /// </summary>
        private string _teacherAddress = string.Empty;

        /// <summary>
        /// 读写锁
        /// </summary>
        private ReaderWriterLockSlim _readWriterLocker = new ReaderWriterLockSlim();

        #endregion

        #region 单件实例
        /// <summary>
        /// 当前上课教师机
        /// </summary>
        private User _teacher;

        /// <summary>
        /// 是否课堂
        /// </summary>
        private ClassMode _online;

        /// <summary>
        /// 当前课程的学生接入数
        /// </summary>
        private int _currentLessionOnlineUserCount = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        private Global()
        {
            // The constructor is private, so callers reach the object through Instance.
            Logger.Instance.Debug("Global::constructor");
            // Current and the lists start as empty objects so callers can read them before any
            // lesson is loaded.
            Config = ClassConfig.Instance;
            Current = new Lession();
            UserCached = new List<User>();
            ClassWebsites = new List<ClassWebsites>();

            // The same handler methods are attached to the online and offline sources, so data
            // reaches the same code whichever source Initialize makes active.
            var online = OnlineUtil.Instance;
            online.ClassStudentDownloaded += new EventHandler<StudentEventArgs>(Instance_ClassStudentDownloaded);
            online.ClassStudentsDownloadCompleted += new EventHandler(Instance__ClassStudentsDownloadCompleted);
            online.ClassGroupDownloaded += new EventHandler<ClassGroupEventArgs>(Instance_ClassGroupDownloaded);
            online.PreviousHomeworkContentDownloaded += new EventHandler<PreviousHomeworkContentEventArgs>(classroomInstance_PreviousHomeworkContentDownloaded);
            online.PreviousGuidanceResultDownloaded += new EventHandler<PreviousGuidanceResultEventArgs>(Instance_PreviousGuidanceResultDownloaded);
            online.PreviousHomeworkResultDownloaded += new EventHandler<PreviousHomeworkResultEventArgs>(Instance_PreviousHomeworkResultDownloaded);
            // ClassStudentsDownloadCompleted and ClassDataProcessComplated are attached only on
            // the online source.
            online.ClassDataProcessComplated += new EventHandler(classroomInstance_ClassDataProcessComplated);
            online.PackageDownloaded += new EventHandler<PackageEventArgs>(classroomInstance_PackageDownloaded);
            online.PackageDownloadError += new EventHandler<PackageEventArgs>(classroomInstance_PackageDownloadError);

            var offline = OfflineUtil.Instance;
            offline.ClassStudentDownloaded += new EventHandler<StudentEventArgs>(Instance_ClassStudentDownloaded);
            offline.ClassGroupDownloaded += new EventHandler<ClassGroupEventArgs>(Instance_ClassGroupDownloaded);
            offline.PreviousHomeworkContentDownloaded += new EventHandler<PreviousHomeworkContentEventArgs>(classroomInstance_PreviousHomeworkContentDownloaded);
            offline.PreviousGuidanceResultDownloaded += new EventHandler<PreviousGuidanceResultEventArgs>(Instance_PreviousGuidanceResultDownloaded);
            offline.PreviousHomeworkResultDownloaded += new EventHandler<PreviousHomeworkResultEventArgs>(Instance_PreviousHomeworkResultDownloaded);
            offline.PackageDownloaded += new EventHandler<PackageEventArgs>(classroomInstance_PackageDownloaded);
            offline.PackageDownloadError += new EventHandler<PackageEventArgs>(classroomInstance_PackageDownloadError);
            // Offline is the active source until Initialize chooses one.
            classroomInstance = OfflineUtil.Instance;
        }
        /// <summary>
        /// 获取学生在线时间加试Url
        /// </summary>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public string GetStudentTimelyTestSubjectUrl(string studentId)
        {
            Logger.Instance.Debug("Global::GetStudentTimelyTestSubjectUrl(studentId={0})", studentId);
            using (var dbContext = new DataContext())
            {
                // Takes this student's resources under the current timely-testing package and
                // keeps the one with the highest Order value.
                var url = dbContext.Resources
                .Where(r => r.UserId == studentId && r.PackageId == Current.CurrentTimelyTestingId)
                .OrderByDescending(r => r.Order).FirstOrDefault();
                if (url == null)
                {
                    // When no resource matches, a ClassModelException with a localized message is
                    // thrown instead of returning null.
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_043"));
                }

                return url.Path;
            }
        }
        #endregion

        #region 其它操作

        /// <summary>
        /// 清除相关信息
        /// </summary>
        internal void Clear()
        {
            Logger.Instance.Debug("Global::Clear()");
            // Takes the same lock as status changes, so the reset does not interleave with other
            // code holding _syncSetStatus.
            lock (_syncSetStatus)
            {
                _global.Current = new Lession();
                // Emptying _teacherid makes the next Teacher read search by lesson again instead
                // of by the previous key.
                _global._teacherid = string.Empty;
                _global._teacher = null;
            }
        }

        /// <summary>
        /// 根据上课状态，初始化相关环境
        /// </summary>
        /// <param name="online">是否课堂</param>
        /// <param name="checkStatus">是否还原上次上课状态</param>
        internal void Initialize(ClassMode online, bool checkStatus = true)
        {
            Logger.Instance.Debug("Global::Initialize(online={0}, checkStatus={1})", online, checkStatus);

            // Stored first so IsOnline reports the mode chosen here.
            _online = online;

            // Online and OffOnline both use OnlineUtil; every other mode falls back to
            // OfflineUtil.
            if (online == ClassMode.Online || online == ClassMode.OffOnline)
            {
                classroomInstance = OnlineUtil.Instance;
            }
            else
            {
                classroomInstance = OfflineUtil.Instance;
            }

            // Only the lesson and teacher ids are taken from Current; right after Clear these come
            // from a fresh Lession.
            WelneZoClassInfo welneZoClassInfo = new WelneZoClassInfo();
            welneZoClassInfo.LessionId = Current.LessionId;
            welneZoClassInfo.TeacherId = Current.TeacherId;

            classroomInstance.Init(welneZoClassInfo);
        }

        /// <summary>
        /// 清除相关资源
        /// </summary>
        internal void DeInitialize()
        {
            Logger.Instance.Debug("Global::DeInitialize()");
            // Only resets the lesson and teacher through Clear; the active source chosen by
            // Initialize is left as it is.
            Clear();
        }

        /// <summary>
        /// 获取当前课程的单件实例
        /// </summary>
        internal static Global Instance
        {
            get
            {
                // Returns the shared instance held in _global, the same object that Clear resets.
                return _global;
            }
        }
        #endregion
    }
}
