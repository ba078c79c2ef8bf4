/*
 * Loads a lesson's package configuration XML into the database and into the shared current-lesson
 * record, then offers queries and updates over package send status and lesson status values.
 * ReadPackageConfig fills _global.Current from the base element, adds two fixed packages plus
 * every declared package with its pages and resources through one DataContext, saves, and then
 * detaches the lesson. The later methods each open a short-lived DataContext. Package Status
 * strings are written by SetPackageSentState, counted by HasUnCompletedPackage and moved from Sent
 * to Completed by SetSentPackageAsCompleted. A lock on _syncSetStatus serialises those package
 * methods and the generic getter and setter of lesson values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using TraceBoard.Internationality;
using System.Linq;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TRACEBoard.Logger;

namespace TraceBoard.Models.ClassModel
{
    partial class Global
    {
        #region private & protecteds
        /// <summary>
        /// 从课程包的配置文件中读取课程内容到数据库
        /// </summary>
        /// <param name="rsid"></param>
        /// <param name="userId"></param>
        /// <param name="lessionId"></param>
        private void ReadPackageConfig(string rsid, string userId, string lessionId)
        {
            // Reads the lesson's configuration file and stores the lesson, its packages, pages and
            // resources in the database. Any exception before the final SaveChanges leaves the
            // database unwritten, but fields of _global.Current set up to that point keep their
            // new values.
            Logger.Instance.Debug("Global::ReadPackageConfig(rsid={0},userId={1}, lessionId={2} )", rsid, userId, lessionId);

            //因为GroupStudentProbeManager会用到当前时间作为DoProbeId，所以需要把这里获取当前时间的方法初始化
            _global.Current.Code = DateTime.Now.Ticks.ToString();

            // The classroom instance supplies the configuration file path. A missing file throws
            // ClassModelException before anything is read, though Code has already changed.
            string path = classroomInstance.ReadPackageConfig(rsid, userId, lessionId);
            if (!File.Exists(path))
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_005"));
            }

            XElement doc = null;
            try
            {
                // DTD markup is parsed, but with XmlResolver set to null no external DTD or entity
                // is fetched. Any open or parse error is rethrown as ClassModelException wrapping
                // the original exception.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                using (var reader = XmlReader.Create(path, settings))
                {
                    doc = XElement.Load(reader);
                }
            }
            catch (Exception ex)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_003"), ex);
            }
            
            using (var ctx = new DataContext())
            {
                // 初始化当前Lession
                _global.Current.LessionId = lessionId;
                _global.Current.TeacherId = userId;
                // These base attributes are read through .Value directly, so a missing base
                // element or attribute throws NullReferenceException out of the method. Only
                // schoolname, schoolid, sid and stucount below are checked first.
                _global.Current.PointName = doc.Element("base").Attribute("pointname").Value;
                _global.Current.PointId = doc.Element("base").Attribute("pointid").Value;
                _global.Current.ClassId = doc.Element("base").Attribute("classid").Value;
                _global.Current.ClassName = doc.Element("base").Attribute("classname").Value;
                _global.Current.CourseName = doc.Element("base").Attribute("coursename").Value;
                _global.Current.CourseId = doc.Element("base").Attribute("courseid").Value;
                _global.Current.GradeName = doc.Element("base").Attribute("gradename").Value;
                _global.Current.TeacherName = doc.Element("base").Attribute("teachername").Value;
                _global.Current.IiNum = doc.Element("base").Attribute("piinum").Value;
                // The server address comes from Config, not from the XML, and the courseware is
                // marked active for the new lesson.
                _global.Current.ServerAddress = Config.ServerAddress;
                _global.Current.IsCoursewareActive = true;


                // When either optional attribute is absent, SchoolName or SchoolId keeps whatever
                // value it already had.
                if (doc.Element("base").Attribute("schoolname") != null)
                    _global.Current.SchoolName = doc.Element("base").Attribute("schoolname").Value;

                if (doc.Element("base").Attribute("schoolid") != null)
                    _global.Current.SchoolId = doc.Element("base").Attribute("schoolid").Value;

                // Only in online mode is sid copied to the application's CloudSid. A failure
                // there, such as a missing attribute, is logged and the load goes on.
                if (IsOnline == ClassMode.Online)
                {
                    try
                    {
                        TraceBoard.Core.JApplication.Current.CloudSid = doc.Element("base").Attribute("sid").Value;
                    }
                    catch
                    {
                        Logger.Instance.Error("从电子教案获取CloudSid失败！");
                    }
                }

                // The lesson is only queued here. It is written together with all packages, pages
                // and resources in the single SaveChanges at the end.
                ctx.Lessions.Add(_global.Current);

                // Each classurl child becomes a ClassWebsites entry in _global.ClassWebsites, held
                // in memory only and not added to ctx. Each gets a new Guid in "N" format, 32 hex
                // digits with no hyphens.
                if (doc.Element("base").Element("classurls") != null)
                {
                    var urllist = doc.Element("base").Element("classurls").Elements("classurl");
                    foreach (var item in urllist)
                    {
                        string name = item.Attribute("name").Value;
                        string value = item.Value;

                        // An empty name becomes "NULL". A missing name attribute throws instead.
                        if(string.IsNullOrEmpty(name))
                        {
                            name = "NULL";
                        }

                        _global.ClassWebsites.Add(
                            new Objects.ClassWebsites() { pwebsitename = name, pwebsiteurl = value, pwebid = Guid.NewGuid().ToString("N") }
                            );
                    }
                }

                // FreeStuCount never ends below 5. stucount="40" gives 40, "3" gives 5, and a
                // non-number such as "abc" makes int.Parse throw, so the catch sets 5. With no
                // stucount attribute the value stays 5.
                ClassConfig.Instance.FreeStuCount = 5;
                if (doc.Element("base").Attribute("stucount") != null)
                {
                    try
                    {
                        ClassConfig.Instance.FreeStuCount = int.Parse(doc.Element("base").Attribute("stucount").Value);
                        if(ClassConfig.Instance.FreeStuCount <= 5)
                            ClassConfig.Instance.FreeStuCount = 5;
                    }
                    catch
                    {
                        ClassConfig.Instance.FreeStuCount = 5;
                    }
                }

                //创建两个固定的小窗口
                //记录，并创建便签窗口
                ctx.Packages.Add(new Package()
                {
                    LessionId = lessionId,
                    PackageId = PackageIds.NoteDefaultPackageId,
                    PackageType = "note",
                    PackageName = "Note",
                    PageNumber = -1,
                    Status = "NotReady",
                });

                //课前指导
                ctx.Packages.Add(new Package()
                {
                    LessionId = lessionId,
                    PackageId = PackageIds.PreGuidanceDefaultPackageId,
                    PackageType = "preguidance",
                    PackageName = "PreGuidance",
                    PageNumber = -1,
                    Status = "NotReady",
                });

                // Orders self-probe packages by where they appear as cells. Only grids of the
                // first package element are scanned. Each cell of type selfprobecontents takes the
                // id of its add child and gets the next number, so the first three such cells in
                // document order map to 1, 2 and 3.
                Dictionary<string, int> selfprobeorderdict = new Dictionary<string, int>();
                var selfgrids = doc.Element("packages").Element("package").Elements("grid");
                int nextorder = 1;
                foreach (var grid in selfgrids)
                {
                    var rows = grid.Elements("row");
                    foreach (var row in rows)
                    {
                        var cell = row.Elements("cell");
                        foreach (var c in cell)
                        {
                            if (c.Attribute("type").Value == "selfprobecontents")
                            {
                                // Dictionary.Add throws ArgumentException if the same id appears
                                // in two cells, which aborts the whole load.
                                selfprobeorderdict.Add(c.Element("add").Attribute("id").Value, nextorder);
                                nextorder++;
                            }
                        }
                    }
                }

                // Every package element is processed here, including the first one whose grids
                // were scanned above.
                var packages = doc.Element("packages").Elements("package");

                foreach (var package in packages)
                {
                    string id = package.Attribute("id").Value;
                    string type = package.Attribute("type").Value;
                    string desc = package.Attribute("desc").Value;
                    string pagenum = package.Attribute("pagenum").Value;
                    int sort = 0;
                    // A package referenced by a self-probe cell takes that cell's order as Sort;
                    // every other package keeps Sort 0.
                    if (selfprobeorderdict.ContainsKey(id))
                    {
                        sort = selfprobeorderdict[id];
                    }

                    // An empty pagenum maps to -1, the same value used for the two fixed packages.
                    // A non-numeric value makes int.Parse throw FormatException. A missing id,
                    // type, desc or pagenum attribute throws before this point.
                    var p = new Package()
                    {
                        LessionId = lessionId,
                        PackageId = id,
                        PageNumber = string.IsNullOrEmpty(pagenum) ? -1 : int.Parse(pagenum),
                        PackageType = type,
                        PackageName = desc,
                        IsBuiltIn = true,
                        Sort = sort,
                        Status = "NotReady"
                    };

                    ctx.Packages.Add(p);

                    // 资源package, 当前得到的获取到的其实是file
                    string packagePath = classroomInstance.ReadPackage(id, type);

                    // ReadPackage, called just above for every package whatever its type, returns
                    // the path handed to CreateResource below. Only packages of type "lession" add
                    // LessionPage rows, one per page child.
                    if (type == "lession")
                    {
                        var pages = package.Element("pages").Elements("page");
                        foreach (var page in pages)
                        {
                            // pagenum and attr must be integer text. A non-numeric value throws
                            // FormatException, and the lesson is not saved.
                            int pageNumber = int.Parse(page.Attribute("pagenum").Value);
                            string pageName = page.Attribute("name").Value;
                            int pageMode = int.Parse(page.Attribute("attr").Value);

                            ctx.Pages.Add(new LessionPage()
                            {
                                LessionId = lessionId,
                                PageId = pageNumber,
                                PageName = pageName,
                                PageMode = pageMode
                            });
                        }
                    }

                    // Each resource child of the package becomes one Resource row built by
                    // Common.CreateResource from the element, the package type and id, the path
                    // from ReadPackage and the user id.
                    var res = package.Elements("resource");
                    foreach (var r in res)
                    {
                        var resource = Common.CreateResource(r, type, id, packagePath, userId);

                        ctx.Resources.Add(resource);
                    }
                }

                // The lesson, the two fixed packages, all declared packages, pages and resources
                // are written in one call, so a save failure stores none of them.
                ctx.SaveChanges();

                // Detaching the lesson from this context lets later methods attach the same
                // _global.Current object to a new DataContext and mark it Modified, as
                // SetCurrentLessionStatusValue does.
                ctx.Entry<Lession>(_global.Current).State = System.Data.Entity.EntityState.Detached;
            }
        }


        /// <summary>
        /// 初始化当前课程的教师和课程相关信息
        /// </summary>
        /// <param name="workingDir"></param>
        private void InitLessonUserRelatedInfo(string workingDir)
        {
            // Reads classdata/class.xml under the working directory and parses the state and type
            // of each file element. Nothing is returned or stored.
            Logger.Instance.Debug("Global::InitLessonUserRelatedInfo(workingDir={0})", workingDir);

            // A missing file throws ClassModelException with a fixed English message, unlike the
            // localized message used for a parse error below.
            string jobFile = Path.Combine(workingDir, "classdata", "class.xml");
            if (!File.Exists(jobFile))
                throw new ClassModelException("class data not exists");

            XElement doc = null;
            try
            {
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                using (var reader = XmlReader.Create(jobFile, settings))
                {
                    doc = XElement.Load(reader);
                }
            }
            catch (Exception ex)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_003"), ex);
            }

            var files = doc.Elements("file");

            foreach (var file in files)
            {
                // Enum.Parse accepts a member name or a numeric string. Any other value, or a
                // missing attribute, throws and ends the loop with an exception.
                ClassFileState state = (ClassFileState)Enum.Parse(typeof(ClassFileState), file.Attribute("state").Value);
                ClassFileType type = (ClassFileType)Enum.Parse(typeof(ClassFileType), file.Attribute("type").Value);
            }
        }

        #endregion

        #region public methods from IClassroomAccess's events
        /// <summary>
        /// 获取当前课程目录
        /// </summary>
        public string GetLessonPath()
        {
            // Returns the Path of a resource in the default lesson package, as stored in the
            // database. It returns an empty string when that package has no resources.
            Logger.Instance.Debug("Global::GetLessonPath()");

            using (var ctx = new DataContext())
            {
                //默认显示课程普通白板
                const string packageId = PackageIds.LessionDefaultPackageId;
                // 第一个拿出来的object
                var r = ctx.Resources.Where(o => o.PackageId == packageId).FirstOrDefault();
                if (r == null)
                {
                    return string.Empty;
                }
                return r.Path; // 与课程工作目录无关，纯粹从数据库构建出来的，基本因为数据库存放了对应资源内容的相对工作目录路径
            }
        }

        /// <summary>
        /// 获取当前课程状态
        /// </summary>
        public LessionStatusType GetLessonStatus(string rsid, string lessonId)
        {
            Logger.Instance.Debug("Global::GetLessonStatus(rsid={0}, lessonId={1})", rsid, lessonId);

            // Same lesson id: a paused lesson is reported as Aborted, any other stored status is
            // returned as is. For example, with stored Pause and a matching id the caller gets
            // Aborted.
            if (this.Current.LessionId == lessonId)
            {
                if (this.Current.LessionStatus == (int)LessionStatusType.Pause)
                {
                    return LessionStatusType.Aborted;
                }
                else
                {
                    return (LessionStatusType)this.Current.LessionStatus;
                }
            }
            else
            {
                // A different lesson was already entered. A paused or aborted one reports Aborted,
                // while one in any other state reports ErrorLessionid, so a running lesson blocks
                // switching.
                if (this.Current.LessionId != null && this.Current.LessionId != lessonId)  // 改变已经进入过的课，规避工作目录数据库被修改
                {
                    if (this.Current.LessionStatus == (int)LessionStatusType.Pause || this.Current.LessionStatus == (int)LessionStatusType.Aborted)
                    {
                        return LessionStatusType.Aborted;
                    }
                    else
                    {
                        return LessionStatusType.ErrorLessionid;
                    }
                }
                else
                {
                    // Reached when no lesson has been loaded yet, because Current.LessionId is
                    // null.
                    return LessionStatusType.Aborted;
                }
            }
        }

        /// <summary>
        /// 设置文件发送状态
        /// </summary>
        /// <param name="packageId"></param>
        /// <param name="status"></param>
        public void SetPackageSentState(string packageId, string status)
        {
            // Sets the package's Status string and stamps SentUtcTime with the current UTC ticks,
            // under the same lock used by the other status methods.
            Logger.Instance.Debug("Global::SetPackageSentState(packageId={0})", packageId);

            lock (_syncSetStatus)
            {
                using (var ctx = new DataContext())
                {
                    // Find looks the package up by key. An unknown id changes nothing and raises
                    // no error.
                    var package = ctx.Packages.Find(packageId);

                    if (package != null)
                    {
                        package.Status = status;
                        package.SentUtcTime = DateTime.UtcNow.Ticks;
                        ctx.Entry<Package>(package).State = System.Data.Entity.EntityState.Modified;
                        ctx.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 判断是否存在发包没有收到回应的资源项
        /// </summary>
        /// <returns></returns>
        public bool HasUnCompletedPackage()
        {
            // Returns true when any package row has Status "Sent", that is, one that has been sent
            // but not yet marked Completed.
            bool ret = false;
            lock (_syncSetStatus)
            {
                using (var ctx = new DataContext())
                {
                    var first = ctx.Packages.Where(p => p.Status == "Sent").FirstOrDefault();
                    if (first != null)
                    {
                        ret = true;
                    }
                }
            }
            Logger.Instance.Debug("Global::HasUnCompletedPackage(), ret={0}", ret);
            return ret;
        }

        /// <summary>
        /// 把发送资源的状态设置为已完成
        /// </summary>
        public void SetSentPackageAsCompleted()
        {
            Logger.Instance.Debug("Global::SetSentPackageAsCompleted()");

            lock (_syncSetStatus)
            {
                using (var ctx = new DataContext())
                {
                    // Every package still in "Sent" moves to "Completed" and is logged one by one.
                    // All changes are written by one SaveChanges after the loop.
                    var packages = ctx.Packages.Where(p => p.Status == "Sent");
                    if (packages != null)
                    {
                        foreach (var each in packages)
                        {
                            each.Status = "Completed";
                            ctx.Entry<Package>(each).State = System.Data.Entity.EntityState.Modified;
                            Logger.Instance.Debug("Global::SetSentPackageAsCompleted(), packageId={0}, name={1}", each.PackageId, each.PackageName);
                        }
                        ctx.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public User GetUser(string userId)
        {
            Logger.Instance.Debug("Global::GetUser(userId={0})", userId);

            using (var ctx = new DataContext())
            {
                // Find returns null for an unknown id. The user entity is returned after its
                // context has been disposed.
                var user = ctx.Users.Find(userId);

                return user;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// 设置课程的任务类型
        /// </summary>
        /// <param name="sceneType"></param>
        /// <returns></returns>
        public void SetCurrentSceneType(LessionSceneType sceneType)
        {
            Logger.Instance.Debug("Global::SetCurrentSceneType(sceneType={0})", sceneType);

            // Only the in-memory lesson changes here. The value reaches the database when a later
            // save writes Current, such as SetCurrentLessionStatusValue marking the whole entity
            // Modified.
            Current.SceneType = (int)sceneType;
        }

        /// <summary>
        /// 获取当前课程状态的值
        /// </summary>
        /// <param name="statusValueType"></param>
        /// <returns></returns>
        public T GetCurrentLessonStatusValue<T>(LessonStatusValues statusValueType)
        {
            Logger.Instance.Debug("Global::GetCurrentLessonStatusValue(statusValueType={0})", statusValueType);

            lock (_syncSetStatus)
            {
                // Reads one field of the current lesson and converts it to T with
                // Convert.ChangeType. For example, asking for LessonStatus as string turns a
                // stored 2 into "2". A conversion with no valid path throws InvalidCastException
                // or FormatException.
                T result = default(T);
                switch (statusValueType)
                {
                    case LessonStatusValues.LessonId:
                        result = (T)Convert.ChangeType(_global.Current.LessionId, typeof(T));
                        break;
                    case LessonStatusValues.LessonStatus:
                        result = (T)Convert.ChangeType(_global.Current.LessionStatus, typeof(T));
                        break;
                    case LessonStatusValues.CoursewareActiveStatus:
                        result = (T)Convert.ChangeType(_global.Current.IsCoursewareActive, typeof(T));
                        break;
                    case LessonStatusValues.BroardcastStatus:
                        result = (T)Convert.ChangeType(_global.Current.IsBroardcast, typeof(T));
                        break;
                    // SelfProbeId and CurrentHomeworkId share the single CurrentProbeId field, so
                    // setting one also changes what the other returns.
                    case LessonStatusValues.SelfProbeId:
                    case LessonStatusValues.CurrentHomeworkId:
                        result = (T)Convert.ChangeType(_global.Current.CurrentProbeId, typeof(T));
                        break;
                    case LessonStatusValues.ActivityId:
                        result = (T)Convert.ChangeType(_global.Current.CurrentActivityId, typeof(T));
                        break;
                    case LessonStatusValues.TimelyTestingId:
                        result = (T)Convert.ChangeType(_global.Current.CurrentTimelyTestingId, typeof(T));
                        break;
                    case LessonStatusValues.ExaminationId:
                        result = (T)Convert.ChangeType(_global.Current.CurrentExaminationId, typeof(T));
                        break;
                    case LessonStatusValues.TimelyQuestionStudentId:
                        result = (T)Convert.ChangeType(_global.Current.CurrentTimelyQuestionStudentId, typeof(T));
                        break;
                    case LessonStatusValues.ExerciseId:
                        result = (T)Convert.ChangeType(_global.Current.CurrentExcerciseId, typeof(T));
                        break;
                    case LessonStatusValues.MainHandle:
                        result = (T)Convert.ChangeType(_global.Current.MainHandle, typeof(T));
                        break;
                    case LessonStatusValues.PageNumber:
                        result = (T)Convert.ChangeType(_global.Current.CurrentPageNumber, typeof(T));
                        break;
                    case LessonStatusValues.WatcherCount:
                        result = (T)Convert.ChangeType(_global.Current.WatcherCount, typeof(T));
                        break;
                    case LessonStatusValues.PrimaryScreenIndex:
                        result = (T)Convert.ChangeType(_global.Current.PrimaryScreenIndex, typeof(T));
                        break;
                    // Kinds without a case here, such as ClassMode, which the setter does handle,
                    // throw ClassModelException.
                    default:
                        throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "(statusValueType in GetCurrentLessonStatusValue)"));
                }

                return result;
            }
        }

        /// <summary>
        /// 保存当前课程的在线用户数量
        /// </summary>
        public void SaveCurrentLessionOnlineUserCount()
        {
            // Records the current OnlineStudents count and the OnlineStudents value in fields.
            // Unlike the other status methods, this runs without taking _syncSetStatus.
            _currentLessionOnlineUserCount = this.OnlineStudents.Count;
            _currentLessionOnlineUsers = this.OnlineStudents;
        }

        /// <summary>
        /// 更新课程状态
        /// </summary>
        /// <param name="statusValueType"></param>
        /// <param name="val"></param>
        public bool SetCurrentLessionStatusValue<T>(LessonStatusValues statusValueType, T val)
        {
            Logger.Instance.Debug("Global::SetCurrentLessionStatusValue(statusValueType={0}, val={1})", statusValueType, val);

            lock (_syncSetStatus)
            {
                // A null value throws ClassModelException, outside the try below, so the caller
                // gets the exception instead of a false result.
                if (val == null)
                    throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "(id in SetCurrentPackageId)"));

                // Once the lesson is Aborted or Pause, every set is ignored and still reports
                // true. Nothing is written, including the LessonStatus change itself.
                LessionStatusType oldstate = (LessionStatusType)_global.Current.LessionStatus;
                //如果原来是已下课，则不再更新状态
                if (oldstate == LessionStatusType.Aborted || oldstate == LessionStatusType.Pause)
                {
                    //因为现在进入课程处于上课缺省的状态，而不是初始化状态
                    return true;
                }

                try
                {
                    using (var ctx = new DataContext())
                    {
                        switch (statusValueType)
                        {
                            case LessonStatusValues.LessonStatus:
                                // val may be any type Convert.ChangeType can turn into int. For
                                // example, "3" or 3L both give status 3.
                                LessionStatusType newstate = (LessionStatusType)(int)Convert.ChangeType(val, typeof(int));
                                if (newstate == LessionStatusType.InProcessing)
                                {
                                    if (Global._global.Current.LessionStatus == (int)LessionStatusType.Pause || Global._global.Current.LessionStatus == (int)LessionStatusType.Aborted)
                                        return true;
                                }
                                Global._global.Current.LessionStatus = (int)Convert.ChangeType(val, typeof(int));
                                break;
                            case LessonStatusValues.CoursewareActiveStatus:
                                Global._global.Current.IsCoursewareActive = (bool)Convert.ChangeType(val, typeof(bool));
                                break;
                            case LessonStatusValues.BroardcastStatus:
                                Global._global.Current.IsBroardcast = (bool)Convert.ChangeType(val, typeof(bool));
                                break;
                            case LessonStatusValues.CurrentHomeworkId:
                            case LessonStatusValues.SelfProbeId:
                                Global._global.Current.CurrentProbeId = (string)Convert.ChangeType(val, typeof(string));
                                break;
                            case LessonStatusValues.ActivityId:
                                Global._global.Current.CurrentActivityId = (string)Convert.ChangeType(val, typeof(string));
                                break;
                            case LessonStatusValues.TimelyTestingId:
                                Global._global.Current.CurrentTimelyTestingId = (string)Convert.ChangeType(val, typeof(string));
                                break;
                            case LessonStatusValues.ExaminationId:
                                Global._global.Current.CurrentExaminationId = (string)Convert.ChangeType(val, typeof(string));
                                break;
                            case LessonStatusValues.TimelyQuestionStudentId:
                                Global._global.Current.CurrentTimelyQuestionStudentId = (string)Convert.ChangeType(val, typeof(string));
                                break;
                            case LessonStatusValues.ExerciseId:
                                Global._global.Current.CurrentExcerciseId = (string)Convert.ChangeType(val, typeof(string));
                                break;
                            case LessonStatusValues.MainHandle:
                                Global._global.Current.MainHandle = (int)Convert.ChangeType(val, typeof(int));
                                break;
                            case LessonStatusValues.PageNumber:
                                Global._global.Current.CurrentPageNumber = (int)Convert.ChangeType(val, typeof(int));
                                break;
                            case LessonStatusValues.WatcherCount:
                                Global._global.Current.WatcherCount = (int)Convert.ChangeType(val, typeof(int));
                                break;

                            // Each case only updates the in-memory lesson. The save below writes
                            // it.
                            case LessonStatusValues.ClassMode:
                                Global._global.Current.ClassMode = (int)Convert.ChangeType(val, typeof(int));
                                break;
                            case LessonStatusValues.PrimaryScreenIndex:
                                Global._global.Current.PrimaryScreenIndex = (int)Convert.ChangeType(val, typeof(int));
                                break;
                            // This exception is caught by the handler below, so an unlisted kind
                            // results in a logged error and a false return.
                            default:
                                throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "(statusValueType in SetCurrentLessionStatusValue)"));
                        }

                        // Marking the detached lesson Modified on a fresh context makes
                        // SaveChanges write all its columns, so fields changed elsewhere without a
                        // save, such as SceneType, are written too.
                        ctx.Entry<Lession>(Global._global.Current).State = System.Data.Entity.EntityState.Modified;
                        ctx.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                    // Any conversion or database error is logged and reported as false. The
                    // in-memory field may already hold the new value even though the save failed.
                    Logger.Instance.Error("SetCurrentLessionStatusValue:{0}", ex.ToString());
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
