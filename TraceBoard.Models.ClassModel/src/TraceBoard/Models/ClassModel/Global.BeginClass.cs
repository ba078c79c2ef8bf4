/*
 * Starts, resumes and sets up classroom lessons, with a few related helpers. WelneZoBeginClass and
 * PPTBeginClass first check the requested mode against the status of the lesson held in
 * _global.Current. They then tell every non-loopback client to close touch and reload the screens.
 * For a new or restarted lesson they clear history, initialise the environment, build the lesson
 * rows through DataContext, copy the lesson identity into JApplication.Current and tell clients
 * whether the class is online. A resumed lesson instead reopens the saved lesson file at its last
 * page. Shared state is _global.Current, ClassConfig.Instance, JApplication.Current, _cloudSid and
 * ClassModeType, which OfflineTeacherLogOn later reads.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text;
using System.Xml;
using System.IO;
using System.Net.Sockets;
using Ionic.Zip;
using TraceBoard.Core;
using TraceBoard.Internationality;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TRACEBoard.Logger;
using System.Threading.Tasks;
using WelneZo.QuestionConvertLib;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {

        #region 公共方法

        /// <summary>
        /// Returns the path of the student's latest answer resource for the examination. Resources
        /// are filtered by user and package and sorted by Order descending, so First() is the one
        /// with the highest Order. The ".json" in its path becomes ".jpg", e.g. "ans/7.json" gives
        /// "ans/7.jpg".
        /// </summary>
        public string GetExaminationAnswerImagePath(string studentId, string examinationId)
        {
            Logger.Instance.Debug("Global::GetExaminationAnswerImagePath(examinationId={0}, studentId={1})", examinationId, studentId);
            using (var context = new DataContext())
            {
                var list = from r in context.Resources
                           where r.UserId == studentId && r.PackageId == examinationId
                           orderby r.Order descending
                           select r;

                // Count() and First() each run their own query. With no match the exception
                // message is formatted with the student id.
                if (list.Count() <= 0)
                {
                    throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("classmodel_message_046"), studentId));
                }
                return list.First().Path.Replace(".json", ".jpg");
            }

        }

        /// <summary>
        /// Rebuilds the lesson's student groups from the given pairs, where each entry links one
        /// student to one group. Every change is committed by the single SaveChanges at the end.
        /// </summary>
        public void AddStudentGroups(StudentGroup[] studentGroups)
        {
            Logger.Instance.Debug("Global::AddStudentGroups()");

            using (var context = new DataContext())
            {
                // Existing groups are cleared before anything is added, so the array becomes the
                // new group set rather than being merged into the old one.
                context.ClearGroups();
                foreach (var stuGroup in studentGroups)
                {
                    // Entries with a null, empty or blank group id are skipped entirely, student
                    // included.
                    if (string.IsNullOrWhiteSpace(stuGroup.rgroupid)) continue;

                    // DbSet.Find also looks at entities already added to this context. A group id
                    // that repeats in the array therefore reuses the group created earlier in the
                    // loop instead of adding a second one.
                    var group = context.Groups.Find(stuGroup.rgroupid);

                    if (group == null)
                    {
                        group = context.Groups.Add(new Group
                        {
                            LessionId = Current.LessionId,
                            GroupId = stuGroup.rgroupid,
                            GroupName = stuGroup.rgroupname,
                            PackageId = ""
                        });
                    }

                    var student = context.Users.Find(stuGroup.rstudentid);
                    // The Contains check keeps a student from being listed twice in the same group
                    // when the array repeats a pair.
                    if (!group.Students.Contains(student))
                    {
                        group.Students.Add(student);
                    }
                }
                context.SaveChanges();
            }
        }

        //返回本地处理的Sid
        public Sid WelneZoGetSid(long connectionId, string rosver, string rpubver, string rchannel)
        {
            // The connection id is only logged; the sid comes from the local offline utility
            // rather than from classroomInstance as in GetSid.
            Logger.Instance.Debug("Global::WelneZoGetSid(connectionId={0})", connectionId);
            return OfflineUtil.Instance.GetSid(rosver, rpubver, rchannel);
        }

        //调用网课 云端授课界面接口
        public void WelneZoBeginClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo)
        {
            // Switches the data context to the new class model before any check runs, so the
            // switch happens even if a check below throws.
            Logger.Instance.Debug("Global::WelneZoBeginClass(connectionId={0})", connectionId);
            DataContext.SwitchToNewClassModel();
            // 上课前检查
            // 新建的班课状态非 NewBuilded 或 Finished
            if (welneZoInfo.Mode == BeginClassMode.CreateNew &&
                _global.Current.LessionStatus != (int)LessionStatusType.NotStarted &&
                _global.Current.LessionStatus != (int)LessionStatusType.Completed)
            {
                // A new lesson may start only when the current one is NotStarted or Completed.
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_038"));
            }

            // 正在上一个班课未结束
            if (welneZoInfo.Mode == BeginClassMode.Resume)
            {
                //检查班级模式 
                if (welneZoInfo.Online != IsOnline)
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_048"));

                // Because && binds tighter than ||, resume is rejected if the lesson id differs,
                // or if it matches but that lesson is NotStarted or Completed. Only a lesson that
                // is currently running can be resumed.
                if (welneZoInfo.LessionId != _global.Current.LessionId ||
                    welneZoInfo.LessionId == _global.Current.LessionId &&
                    (_global.Current.LessionStatus == (int)LessionStatusType.NotStarted || _global.Current.LessionStatus == (int)LessionStatusType.Completed))
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_057"));
                }
            }

            if (welneZoInfo.Mode == BeginClassMode.Restart)
            {
                // Restart is refused when the same lesson has already been completed.
                if (welneZoInfo.LessionId == _global.Current.LessionId && _global.Current.LessionStatus == (int)LessionStatusType.Completed)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_058"));
                }
            }

            // 进入班课时，关闭客户机的触控功能
            if (welneZoInfo.Mode == BeginClassMode.Restart || welneZoInfo.LessionId != _global.Current.LessionId &&
                (_global.Current.LessionStatus != (int)LessionStatusType.NotStarted || _global.Current.LessionStatus != (int)LessionStatusType.Completed))
            {
                //让客户机退出桌面应用
                JApplication.Current.JServer.SendTo((source, clientIp) =>
                {
                    // Selects every connected client except the local machine, so the
                    // touch-closing command never goes back to this host.
                    return !IPAddress.IsLoopback(clientIp);
                }, (int)SocketCommand.TouchClosing, null);
            }

            // Screens are reloaded before the preview page for the lesson is opened further down.
            ClassroomFacade.Instance.Preview.ReloadScreens(); //获取多屏幕支持 进行初始化

            // The mode is stored before the switch. OfflineTeacherLogOn later dispatches on this
            // value, including for modes the switch rejects.
            ClassModeType = welneZoInfo.Mode;
            switch (welneZoInfo.Mode)
            {
                case BeginClassMode.CreateNew:      //创建新课堂
                case BeginClassMode.Restart:

                    // Create and restart share one path: history files and push markers are
                    // cleared first, so nothing from an earlier lesson carries over into the new
                    // one.
                    Common.ClearHistoryData(Config.ClassDir);   //删除课堂记录文件目录中的课堂记录文件包，这些文件包是学生客户端的课堂记录文件包                                        
                    ClassroomFacade.Instance.ClassData.ClearData();       // 重置推送备课内容的标记

                    // Initialize and classroomInstance.Init run before StartNewClass, which builds
                    // the lesson data for the new environment.
                    this.Initialize(welneZoInfo.Online, true);   //初始化环境
                    classroomInstance.Init(welneZoInfo);   //初始化接口实现

                    StartNewClass(rsid, connectionId, ip, welneZoInfo);    //创建新的班课数据

                    // The in-progress flag is set only after StartNewClass returns. If that call
                    // throws, both flags keep their previous values.
                    ClassConfig.Instance.ClassInProcessing = true;
                    JApplication.Current.ClassInProcessing = ClassConfig.Instance.ClassInProcessing;

                    // Online and OffOnline publish the full class identity in BindInClass mode,
                    // and Offline publishes the point name in BindPoint mode with blank teacher
                    // and class names. Example: grade "3", class "2班", course "数学" gives the
                    // server name "3年级2班数学".
                    if (welneZoInfo.Online == ClassMode.Online || welneZoInfo.Online == ClassMode.OffOnline)
                    {
                        JApplication.Current.ServerName = Current.GradeName + "年级" + Current.ClassName + Current.CourseName;
                        JApplication.Current.IiNum = Current.IiNum;
                        JApplication.Current.TeacherID = Current.TeacherId;
                        JApplication.Current.TeacherName = Current.TeacherName;
                        JApplication.Current.ClassName = Current.ClassName;
                        JApplication.Current.ClassID = Current.ClassId;
                        JApplication.Current.PMode = ((int)BindBookMode.BindInClass);
                    }
                    else
                    {
                        JApplication.Current.ServerName = Current.PointName;
                        JApplication.Current.IiNum = "";
                        JApplication.Current.TeacherID = Current.TeacherId;
                        JApplication.Current.TeacherName = "";
                        JApplication.Current.ClassName = "";
                        JApplication.Current.ClassID = Current.ClassId;
                        JApplication.Current.PMode = ((int)BindBookMode.BindPoint);
                    }
                    JApplication.Current.PCode = Current.Code;
                    //云端授课时，更新课程状态
                    if (welneZoInfo.Online == ClassMode.Online)
                    {
                        // The cloud status update runs on a background task, so starting the class
                        // does not wait for the network. Any failure there is only logged, and
                        // _cloudSid is assigned from that task's thread.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                _cloudSid = ClassroomFacade.Instance.Cloud.GetSid("windows", "2.1", "0").psid;
                                ClassroomFacade.Instance.Cloud.SetLessionStatus(
                                _cloudSid,//sid
                                welneZoInfo.LessionId,//LessionId
                                LessionStatusType.InProcessing,//状态
                                "", "",//classId,className
                                -1,//classroomId
                                -1,-1,//上课时间
                                ""
                                );//msg
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error("WelneZoBeginClass ErrorMsg::{0}", ex.Message);
                            }
                        });
                    }
                    else if (welneZoInfo.Online == ClassMode.OffOnline)
                    {
                        // OffOnline reuses the application's existing cloud sid and initialises
                        // the message pool synchronously instead of requesting a new sid.
                        _cloudSid = JApplication.Current.CloudSid;
                        ClassroomFacade.Instance.Cloud.MessagePoolInit();
                    }

                    //通知被遥控端  本次上课是否为在线授课
                    JApplication.Current.JServer.SendTo((source, clientIp) =>
                    {
                        // isOnline is false only when _online is Offline; Online and OffOnline
                        // both send true.
                        return !IPAddress.IsLoopback(clientIp);
                    }, (int)SocketCommand.IsOnlineClass, new { isOnline = (_online == ClassMode.Offline ? false : true) });

                    //设置当前班课状态值
                    SetCurrentLessionStatusValue(LessonStatusValues.ClassMode, _online);

                    break;
                case BeginClassMode.Resume:     //继续上课
                    // Resume skips clearing and initialisation. It records the book handle as the
                    // main handle and reopens the saved lesson at its stored page.
                    _global.Current.MainHandle = (int)welneZoInfo.BookHandle; //记录课堂记录句柄
                    ResumeClass(welneZoInfo.BookHandle);
                    break;
                default:
                    // Any other mode, such as Review, ends here with an error that names the mode
                    // parameter.
                    throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "(mode)"));
            }

            // Runs for every accepted mode: the handle, lesson id and code are stored and
            // user-status monitoring starts.
            ClassConfig.Instance.WelneZoHandle = welneZoInfo.BookHandle;
            ClassConfig.Instance.LessionID = welneZoInfo.LessionId;
            ClassConfig.Instance.LessionCode = Current.Code;
            ClassroomFacade.Instance.UserStatus.StartUserStatusMonitor();   //每节课开始时启动用户状态监测（下课时停止）
        }

        //  ppt文档直接上课
        public void PPTBeginClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo)
        {
            // Starts a lesson straight from a PowerPoint document. Only the create-new status
            // check is applied, and Resume falls through to the default error. Cloud setup always
            // reuses the application's cloud sid whatever the online mode.
            Logger.Instance.Debug("Global::WelneZoBeginClass(connectionId={0})", connectionId);
            // 上课前检查
            // 新建的班课状态非 NewBuilded 或 Finished
            if (welneZoInfo.Mode == BeginClassMode.CreateNew &&
                _global.Current.LessionStatus != (int)LessionStatusType.NotStarted &&
                _global.Current.LessionStatus != (int)LessionStatusType.Completed)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_038"));
            }

            // 进入班课时，关闭客户机的触控功能
            if (welneZoInfo.Mode == BeginClassMode.Restart || welneZoInfo.LessionId != _global.Current.LessionId &&
                (_global.Current.LessionStatus != (int)LessionStatusType.NotStarted || _global.Current.LessionStatus != (int)LessionStatusType.Completed))
            {
                //让客户机退出桌面应用
                JApplication.Current.JServer.SendTo((source, clientIp) =>
                {
                    return !IPAddress.IsLoopback(clientIp);
                }, (int)SocketCommand.TouchClosing, null);
            }
            ClassroomFacade.Instance.Preview.ReloadScreens(); //获取多屏幕支持 进行初始化
            ClassModeType = welneZoInfo.Mode;
            switch (welneZoInfo.Mode)
            {
                case BeginClassMode.CreateNew:      //创建新课堂
                case BeginClassMode.Restart:

                    Common.ClearHistoryData(Config.ClassDir);   //删除课堂记录文件目录中的课堂记录文件包，这些文件包是学生客户端的课堂记录文件包                                        
                    ClassroomFacade.Instance.ClassData.ClearData();       // 重置推送备课内容的标记

                    this.Initialize(welneZoInfo.Online, true);   //初始化环境
                    classroomInstance.Init(welneZoInfo);   //初始化接口实现

                    // Builds the lesson rows and opens the PPT page instead of calling
                    // StartNewClass.
                    StartNewPPTClass(rsid, connectionId, ip, welneZoInfo);    //创建新的班课数据

                    if (welneZoInfo.Online == ClassMode.Online || welneZoInfo.Online == ClassMode.OffOnline)
                    {
                        JApplication.Current.ServerName = Current.GradeName + "年级" + Current.ClassName + Current.CourseName;
                        JApplication.Current.IiNum = Current.IiNum;
                        JApplication.Current.TeacherID = Current.TeacherId;
                        JApplication.Current.TeacherName = Current.TeacherName;
                        JApplication.Current.ClassName = Current.ClassName;
                        JApplication.Current.ClassID = Current.ClassId;
                        JApplication.Current.PMode = ((int)BindBookMode.BindInClass);
                    }
                    else
                    {
                        JApplication.Current.ServerName = Current.PointName;
                        JApplication.Current.IiNum = "";
                        JApplication.Current.TeacherID = Current.TeacherId;
                        JApplication.Current.TeacherName = "";
                        JApplication.Current.ClassName = "";
                        JApplication.Current.ClassID = Current.ClassId;
                        JApplication.Current.PMode = ((int)BindBookMode.BindPoint);
                    }
                    JApplication.Current.PCode = Current.Code;
                    // Unlike WelneZoBeginClass, no background cloud status update is made here,
                    // even for Online.
                    _cloudSid = JApplication.Current.CloudSid;
                    ClassroomFacade.Instance.Cloud.MessagePoolInit();
                    //通知被遥控端  本次上课是否为在线授课
                    JApplication.Current.JServer.SendTo((source, clientIp) =>
                    {
                        return !IPAddress.IsLoopback(clientIp);
                    }, (int)SocketCommand.IsOnlineClass, new { isOnline = (_online == ClassMode.Offline ? false : true) });

                    //设置当前班课状态值
                    SetCurrentLessionStatusValue(LessonStatusValues.ClassMode, _online);

                    break;
                default:
                    throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "(mode)"));
            }
            // Here the in-progress flags are set after the switch. They stay unset if the lesson
            // data could not be created.
            ClassConfig.Instance.ClassInProcessing = true;
            JApplication.Current.ClassInProcessing = ClassConfig.Instance.ClassInProcessing;
            ClassConfig.Instance.WelneZoHandle = welneZoInfo.BookHandle;
            ClassConfig.Instance.LessionID = welneZoInfo.LessionId;
            ClassConfig.Instance.LessionCode = Current.Code;
            ClassroomFacade.Instance.UserStatus.StartUserStatusMonitor();   //每节课开始时启动用户状态监测（下课时停止）
        }

        //创建新的班课数据
        private void StartNewPPTClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo)
        {
            // Creates the lesson, its default packages and the WelneZo user, opens the PPT
            // document and marks the lesson as running. The lesson entity lives in _global.Current
            // and is detached and reattached around each save.
            Logger.Instance.Debug("Global::StartNewClass()");
            using (var context = new DataContext())
            {
                // The lesson code is the current tick count as a decimal string, so two lessons
                // started in different ticks get different codes.
                _global.Current.Code = DateTime.Now.Ticks.ToString();
                // The class, course and teacher-name fields are blanked because a PPT lesson has
                // no class binding. BeginClass then publishes these empty values.
                _global.Current.LessionId = welneZoInfo.LessionId;                 //课堂使用WelneZo本身的ID
                _global.Current.TeacherId = welneZoInfo.TeacherId;
                _global.Current.PointName = "";
                _global.Current.PointId = "";
                _global.Current.ClassId = "";
                _global.Current.ClassName = "";
                _global.Current.CourseName = "";
                _global.Current.CourseId = "";
                _global.Current.GradeName = "";
                _global.Current.TeacherName = "";
                _global.Current.IiNum = "";
                _global.Current.ServerAddress = Config.ServerAddress;
                _global.Current.IsCoursewareActive = true;
                context.Lessions.Add(_global.Current);
                // Sets the free student count to 5 for the lesson being created.
                ClassConfig.Instance.FreeStuCount = 5;

                // Every new PPT lesson gets a default note package and a default pre-guidance
                // package. Both start as NotReady with page number -1.
                context.Packages.Add(new Package
                {
                    LessionId = welneZoInfo.LessionId,
                    PackageId = PackageIds.NoteDefaultPackageId,
                    PackageType = "note",
                    PackageName = "Note",
                    PageNumber = -1,
                    Status = "NotReady"
                });
                context.Packages.Add(new Package
                {
                    LessionId = welneZoInfo.LessionId,
                    PackageId = PackageIds.PreGuidanceDefaultPackageId,
                    PackageType = "preguidance",
                    PackageName = "PreGuidance",
                    PageNumber = -1,
                    Status = "NotReady"
                });

                // The first save commits the lesson and packages. Detaching afterwards stops this
                // context from tracking later edits to _global.Current.
                context.SaveChanges();
                context.Entry(_global.Current).State = EntityState.Detached;//脱离事务

                // Class data is initialised only after the lesson row is saved.
                classroomInstance.InitClassData(); //初始化班课数据

                //创建WelneZo用户
                var user = new User
                {
                    UserId = "04DC56B4B5CB49B3B6A765ED83D77C73",
                    ConnectionId = connectionId,
                    UserType = (int)UserType.WelneZo,
                    IsOnline = true,
                    LastActiveTime = DateTime.Now.Ticks,
                    IpAddress = ip,
                    LessionId = welneZoInfo.LessionId
                };
                // The user is only added here; it is written by the SaveChanges after the page
                // opens.
                context.Users.Add(user);
                _global.Current.MainHandle = (int)welneZoInfo.BookHandle; //记录课堂记录句柄
                IPreviewPage previewPage = null;
                ClassConfig.Instance.IsPptClass = true;
                // The PPT preview page opens on the default primary screen, and the lesson is
                // flagged as a PPT class first.
                previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex, true);
                previewPage.Open(welneZoInfo.WorkingDir, welneZoInfo.BookHandle);     //执行班课
                // Blocks the calling thread for 3000 ms after opening the document, before the
                // lesson is marked InProcessing.
                System.Threading.Thread.Sleep(3000);
                _global.Current.LessionStatus = (int)LessionStatusType.InProcessing;
                _global.Current.StartTime = DateTime.Now.Ticks;
                _global.Current.PrimaryScreenIndex = Common.GetDefaultPrimaryScreenIndex();
                // This save writes the new user. Setting the detached lesson to Modified then
                // makes the next save update all of its columns, including status, start time and
                // screen index.
                context.SaveChanges();
                context.Entry(_global.Current).State = EntityState.Modified;//更新状态
                context.SaveChanges();
                // Detached again so _global.Current stays free of this context once it is
                // disposed.
                context.Entry(_global.Current).State = EntityState.Detached;//脱离事务
            }
        }

        /// <summary>
        /// Stores the class start date and time as attributes of OtherAttribute/StartClassTime in
        /// the history config file.
        /// </summary>
        private void WriteClassStartTimeToXml(string startDate, string startTime)
        {
            string historyConfig = _global.Config.HistoryConfig;
            // If the file is missing, the history directory is created when needed and a new
            // document with just that element is written.
            if (!File.Exists(historyConfig))
            {
                if (!Directory.Exists(_global.Config.HistoryClassDir))
                {
                    Directory.CreateDirectory(_global.Config.HistoryClassDir);
                }
                XmlDocument xmlDocument = new XmlDocument();
                XmlElement otherAttribute = xmlDocument.CreateElement("OtherAttribute");
                xmlDocument.AppendChild(otherAttribute);
                XmlElement startClassTime = xmlDocument.CreateElement("StartClassTime");
                XmlAttribute dateAttribute = xmlDocument.CreateAttribute("date");
                dateAttribute.Value = startDate;
                XmlAttribute timeAttribute = xmlDocument.CreateAttribute("time");
                timeAttribute.Value = startTime;
                startClassTime.Attributes.Append(dateAttribute);
                startClassTime.Attributes.Append(timeAttribute);
                otherAttribute.AppendChild(startClassTime);
                xmlDocument.Save(historyConfig);
            }
            else
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(historyConfig);
                // An existing file must already hold OtherAttribute/StartClassTime; otherwise
                // SelectSingleNode returns null and setting the attribute throws a
                // NullReferenceException.
                xmlDocument.SelectSingleNode("OtherAttribute/StartClassTime").Attributes["date"].Value = startDate;
                xmlDocument.SelectSingleNode("OtherAttribute/StartClassTime").Attributes["time"].Value = startTime;
                xmlDocument.Save(historyConfig);
            }
        }

        //恢复指定的班课
        public void ResumeClass(IntPtr handle)
        {
            // Reopens the current lesson file with the given window handle, then moves to the page
            // that was active before.
            Logger.Instance.Debug("Global::ResumeClass(handle={0})", handle);

            string lesssonPath = GetLessonPath();
            if (string.IsNullOrEmpty(lesssonPath))
            {
                // With no lesson path there is nothing to reopen, so resuming fails with an error.
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_006"));
            }

            // The extension check ignores case, so "Lesson.TBK" counts as a paper courseware book.
            // It opens in the WelneZo preview with screen index -1; any other extension is treated
            // as a PPT lesson.
            bool isPaperCourseWare = (Path.GetExtension(lesssonPath).ToLower() == ".tbk");
            IPreviewPage previewPage = null;
            if (isPaperCourseWare)
            {
                ClassConfig.Instance.IsPptClass = false;
                previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.WelneZo, -1, true);
            }
            else
            {
                ClassConfig.Instance.IsPptClass = true;
                // A PPT environment status below 50 opens the normal PPT page, while 50 or above
                // opens the PPT error page instead.
                if (ClassConfig.Instance.PPTEnvironmentStatus < 50)
                {
                    previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex, true);
                }
                else
                {
                    previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTErrorPage, ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex, true);
                }
            }
            // 调用回顾课程
            previewPage.Open(lesssonPath, handle);

            //恢复到上次的页面
            int pageNumber = _global.Current.CurrentPageNumber;
            // Page 0 means no saved position; any other value is passed to Next to jump back to
            // that page.
            if (pageNumber != 0)
            {
                previewPage.Next(pageNumber, null);
            }
        }

        /// <summary>
        /// Gets the sid from the classroom implementation chosen at Init, unlike WelneZoGetSid,
        /// which asks the offline utility.
        /// </summary>
        public Sid GetSid(long connectionId, string rosver, string rpubver, string rchannel)
        {
            Logger.Instance.Debug("Global::GetSid(connectionId={0})", connectionId);
            return classroomInstance.GetSid(rosver, rpubver, rchannel);
        }

        //教师回顾上课时的用户登录
        public OfflineTeacherResponseInfo OfflineTeacherLogOn(long connectionId, string ip, string sid)
        {
            // Dispatches on the mode stored by the last begin-class call. Create, resume and
            // restart use the new-class log-on, Review uses the review log-on, and any other mode
            // throws.
            switch (_global.ClassModeType)
            {
                case BeginClassMode.CreateNew:
                case BeginClassMode.Resume:
                case BeginClassMode.Restart:
                    return OfflineTeacherLogOnToNewClass(connectionId, ip, sid);
                case BeginClassMode.Review:
                    return OfflineTeacherLogOnToReviewClass(connectionId, ip, sid);
            }
            throw new ClassModelException("上课模式错误！");
        }

        #endregion
    }
}
