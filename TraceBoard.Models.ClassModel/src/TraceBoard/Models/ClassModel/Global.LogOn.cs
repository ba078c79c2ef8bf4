/*
 * Builds the login responses that a teacher or student client receives when joining a lesson.
 * There are three teacher variants: reviewing a past class, joining a new offline class, and
 * joining an online class. There is one variant for a student in an offline class. Each one checks
 * the current lesson's state and then calls a login helper. The teacher variants record the
 * teacher's address and id on this Global instance. Each variant fills a response object from
 * lesson data, courseware helpers, license data and the database. It then builds a per-student
 * list with login state and group membership, read inside one short-lived DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamFormat;
using TraceBoard.Models.Enums;
using TraceBoard.Internationality;
using TraceBoard.Models.License;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        #region 回看课堂

        /// <summary>
        ///  老师登录回看课堂需做的准备工作
        /// </summary>
        public OfflineTeacherResponseInfo OfflineTeacherLogOnToReviewClass(long connectionId, string ip, string sid)
        {

            // Every query in this method runs inside this context, which is disposed when the
            // method returns or throws.
            using (DataContext dbContext = new DataContext())
            {
                // A review login needs a current lesson. Without one, a localized
                // ClassModelException is thrown before any login work is done.
                if (Current == null)
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_039"));
                // Review is refused while the class mode is Online or OffOnline, so only the
                // remaining modes reach the login call.
                if (IsOnline == ClassMode.Online || IsOnline == ClassMode.OffOnline)
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_056"));
                // The teacher login is called with empty name and password. The returned puserid
                // is written to shared state here, so a later teacher login overwrites
                // TeacherAddress and _teacherid.
                UserInfo userInfo = OfflineUtil.Instance.TeacherLogOn(connectionId, ip, sid, "", "");
                TeacherAddress = ip;
                _teacherid = userInfo.puserid;
                OfflineTeacherResponseInfo repinfo = new OfflineTeacherResponseInfo();
                repinfo.plessionid = Current.LessionId;
                repinfo.pcode = Current.Code;
                repinfo.ppointname = Current.PointName;
                repinfo.pteacherid = userInfo.puserid;
                // The server time uses a fixed 24-hour pattern, so 2:05:09 PM appears as 14:05:09
                // in the time part.
                repinfo.pservertime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                // Preclass is passed through as Preclass, and every other ClassModeType value is
                // reported as Class.
                repinfo.pclassmode = _global.ClassModeType == Enums.BeginClassMode.Preclass ? (int)Enums.BeginClassMode.Preclass : (int)Enums.BeginClassMode.Class;

                #region 分组
                // The map is keyed by student UserId. Each entry carries the group id used below.
                Dictionary<string, StudentGroup> group = dbContext.GetLessonStudentGroup(Current.LessionId);
                #endregion

                #region 课件用的到的信息
                // The review-class variants of the courseware helpers are used here. The new-class
                // login uses the non-review helpers instead.
                repinfo.ppage = Common.GetCoursewareImageScaleOfTheReviewClass(Current.LessionId);
                repinfo.ppaper = Common.GetPapersOfTheReviewClass(Current.LessionId);
                repinfo.pprobe = Common.GetProbesOfTheReviewClass(Current.LessionId);
                repinfo.pactivity = Common.GetActivitiesOfTheReviewClass(Current.LessionId);
                #endregion

                // The service list has exactly one entry, service id 1, pointing at the local
                // statistics URL.
                repinfo.pserviceurl = new List<LessionServiceInfo>();
                repinfo.pserviceurl.Add(new LessionServiceInfo() { serviceid = 1, url = Config.StatisticsLocalUrl });
                repinfo.pservice = (long)LicenseData.Instance.GetData(LicenseDataType.Service);
                repinfo.pscreens = Common.GetScreens();
                repinfo.pprimaryscreenindex = _global.Current.PrimaryScreenIndex;

                repinfo.pstudents = new List<OfflineStudentState>();
                #region 已经登录的学生信息
                // ToList loads all students first. The loop then runs a separate ScoreCard count
                // query for each student.
                var dbResults = dbContext.Users.Where(s => s.UserType == (int)UserType.Student).ToList();
                foreach (var student in dbResults)
                {
                    OfflineStudentState offstudentState = new OfflineStudentState();
                    offstudentState.pip = student.IpAddress;
                    offstudentState.pstudentid = student.UserId;
                    offstudentState.pstudentname = student.UserName;
                    // Here a student counts as logged in when an IP address is stored. The
                    // new-class and online logins use the IsOnline flag instead.
                    offstudentState.plogin = student.IpAddress == null ? 0 : 1;
                    string scoreType = "Praising";
                    // The praise count is the number of ScoreCard rows of type "Praising" whose
                    // target is this student. For example, three such rows give ppraisecount 3.
                    offstudentState.ppraisecount = dbContext.ScoreCard.Where(s => s.ScoreType == scoreType && s.ToUserId == student.UserId).Count();
                    // In the review response, a student with no group entry gets an empty group
                    // id. The other logins use "0" for this case.
                    if (group != null && group.ContainsKey(student.UserId))
                        offstudentState.pgroup = group[student.UserId].rgroupid;
                    else
                        offstudentState.pgroup = "";
                    repinfo.pstudents.Add(offstudentState);
                }
                #endregion
                return repinfo;
            }
        }
        #endregion

        #region 新课堂
        /// <summary>
        ///  老师登录新课堂需做的准备工作
        /// </summary>
        private OfflineTeacherResponseInfo OfflineTeacherLogOnToNewClass(long connectionId, string ip, string sid)
        {
            // Logs the call with its connection id, IP and session id at debug level.
            TRACEBoard.Logger.Logger.Instance.Debug("Global::OfflineTeacherLogOnToNewClass(connectionId={0}, ip={1}, sid={2})", connectionId, ip, sid);
            using (DataContext dbContext = new DataContext())
            {
                // A new-class login needs a current lesson whose status is Starting. Otherwise it
                // fails with the same localized message as a missing lesson.
                if (Current == null || (Current != null && Current.LessionStatus != (int)LessionStatus.Starting))
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_039"));
                // Login goes through the offline helper with empty name and password, and the
                // teacher's address and id are stored on this instance.
                UserInfo userInfo = OfflineUtil.Instance.TeacherLogOn(connectionId, ip, sid, "", "");
                TeacherAddress = ip;
                _teacherid = userInfo.puserid;
                OfflineTeacherResponseInfo repinfo = new OfflineTeacherResponseInfo();
                repinfo.plessionid = Current.LessionId;
                repinfo.pcode = Current.Code;
                repinfo.ppointname = Current.PointName;
                repinfo.pteacherid = userInfo.puserid;
                repinfo.pservertime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                repinfo.pclassmode = _global.ClassModeType == Enums.BeginClassMode.Preclass ? (int)Enums.BeginClassMode.Preclass : (int)Enums.BeginClassMode.Class;
                // Unlike the review login, this response also carries license, network type,
                // large-page images and the package list.
                repinfo.pauthorizever = Common.GetLicense();
                repinfo.pnetworktype = Common.GetNetworkType();
                repinfo.ppage = Common.GetCoursewareImageScale(Current.LessionId);
                repinfo.plargepage = Common.GetCoursewareImageLarge(Current.LessionId);
                repinfo.ppackageslist = Common.GetPackages();

                #region 课件生成状态和URL
                // Class websites are appended after the packages, and their psort values continue
                // from the package count. With 3 packages and 2 websites, the websites get psort 4
                // and 5.
                int sort = repinfo.ppackageslist.Count;
                foreach (ClassWebsites website in _global.ClassWebsites)
                {
                    sort++;
                    PackagesList pkgitem = new PackagesList();
                    pkgitem.ppackagename = website.pwebsitename;
                    pkgitem.ppackageid = website.pwebid;
                    // A website entry is marked with type "website" and carries its URL in
                    // ppackvalue.
                    pkgitem.ppackagetype = "website";
                    pkgitem.psort = sort;
                    pkgitem.ppackvalue = website.pwebsiteurl;
                    repinfo.ppackageslist.Add(pkgitem);
                }
                repinfo.ppaper = Common.GetPapers(Current.LessionId);
                repinfo.pteacherpaper = Common.GetTeacherPapers(Current.LessionId);
                repinfo.pteachertask = Common.GetTeacherTasks();
                repinfo.pprobe = Common.GetProbes(Current.LessionId);
                repinfo.pactivity = Common.GetActivities(Current.LessionId);
                #endregion

                repinfo.pserviceurl = new List<LessionServiceInfo>();
                repinfo.pserviceurl.Add(new LessionServiceInfo() { serviceid = 1, url = Config.StatisticsLocalUrl });
                repinfo.pservice = (long)LicenseData.Instance.GetData(LicenseDataType.Service);
                repinfo.pscreens = Common.GetScreens();
                repinfo.pclasswebsites = _global.ClassWebsites;
                repinfo.pprimaryscreenindex = _global.Current.PrimaryScreenIndex;
                // CurrentTask is always set. TaskID and TaskType are copied only when the lesson
                // state has a current task, and otherwise keep their default values.
                repinfo.CurrentTask = new CurrentTask();
                if (ConstData.Utility.LessionState.Instance.CurrentTask != null)
                {
                    repinfo.CurrentTask.TaskID = ConstData.Utility.LessionState.Instance.CurrentTask.taskid;
                    repinfo.CurrentTask.TaskType = (int)ConstData.Utility.LessionState.Instance.CurrentTask.type;
                }

                repinfo.pstudents = new List<OfflineStudentState>();
                #region 已经登录的学生信息
                Dictionary<string, StudentGroup> groups = dbContext.GetLessonStudentGroup(Current.LessionId);
                // With no groups, the classroom's GroupState is also reset to 0. With groups and
                // GroupState Grouped, pisgroup is 1 and the count comes from the database. Groups
                // that exist without Grouped state report 0 and leave GroupState unchanged.
                if (groups.Count <= 0)
                {
                    repinfo.pisgroup = 0;
                    repinfo.pgroupcount = 0;
                    ClassroomFacade.Instance.ClassRoom.GroupState = 0;
                }
                else if (groups.Count > 0 && ClassroomFacade.Instance.ClassRoom.GroupState == (int)GroupState.Grouped)
                {
                    repinfo.pisgroup = 1;
                    repinfo.pgroupcount = dbContext.GetGroupCount(Current.LessionId);
                }
                else
                {
                    repinfo.pisgroup = 0;
                    repinfo.pgroupcount = 0;
                }

                // The student query is not materialized, so it is enumerated directly by the
                // foreach below.
                var dbResults = dbContext.Users.Where(s => s.UserType == (int)UserType.Student);
                foreach (User student in dbResults)
                {
                    OfflineStudentState offstudentState = new OfflineStudentState();
                    offstudentState.pip = student.IpAddress;
                    offstudentState.pstudentid = student.UserId;
                    offstudentState.pstudentname = student.UserName;
                    // Here login state comes from the stored IsOnline flag.
                    offstudentState.plogin = student.IsOnline ? 1 : 0;
                    if (groups != null && groups.ContainsKey(student.UserId))
                    {
                        offstudentState.pgroup = groups[student.UserId].rgroupid;
                        offstudentState.pgroupname = groups[student.UserId].rgroupname;
                    }
                    else
                    {
                        // Students without a group entry are reported under group "0" with the
                        // name "未分组" (ungrouped).
                        offstudentState.pgroup = "0";
                        offstudentState.pgroupname = "未分组";
                    }
                    repinfo.pstudents.Add(offstudentState);
                }
                #endregion
                return repinfo;
            }
        }
        #endregion

        #region 在线课程老师登录教室信号处理
        /// <summary>
        /// 在线课程老师登录教室信号处理
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="ip"></param>
        /// <param name="sid"></param>
        /// <param name="name"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public OnlineTeacherResponseInfo OnlineTeacherLogOn(long connectionId, string ip, string sid, string name, string pwd)
        {
            // Logs only the connection id and IP; the name and password are not written.
            TRACEBoard.Logger.Logger.Instance.Debug("Global::OnlineTeacherLogOn(connectionId={0}, ip={1})", connectionId, ip);
            using (DataContext dbContext = new DataContext())
            {
                if (Current == null || (Current != null && Current.LessionStatus != (int)LessionStatus.Starting))
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_039"));
                // Online login goes through the classroom instance with the supplied name and
                // password, not through the offline helper.
                UserInfo userInfo = classroomInstance.TeacherLogOn(connectionId, ip, sid, name, pwd);
                TeacherAddress = ip;
                _teacherid = userInfo.puserid;
                OnlineTeacherResponseInfo repinfo = new OnlineTeacherResponseInfo();
                repinfo.plessionid = Current.LessionId;
                repinfo.pcode = Current.Code;
                repinfo.ppointname = Current.PointName;
                repinfo.pteacherid = userInfo.puserid;
                // The online response also carries class and course identification that the
                // offline responses lack.
                repinfo.pclassid = Current.ClassId;
                repinfo.pclassname = Current.ClassName;
                repinfo.pcoursename = Current.CourseName;
                repinfo.pauthorizever = Common.GetLicense();
                repinfo.pnetworktype = Common.GetNetworkType();
                repinfo.pservertime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                repinfo.ppage = Common.GetCoursewareImageScale(Current.LessionId);
                repinfo.plargepage = Common.GetCoursewareImageLarge(Current.LessionId);
                repinfo.ppackageslist = Common.GetPackages(); ;

                #region 课件生成状态和URL
                int sort = repinfo.ppackageslist.Count;
                // Website entries are numbered the same way as in the new-class login, reading the
                // list through Global.Instance.
                foreach (ClassWebsites website in Global.Instance.ClassWebsites)
                {
                    sort++;
                    PackagesList pkgitem = new PackagesList();
                    pkgitem.ppackagename = website.pwebsitename;
                    pkgitem.ppackageid = website.pwebid;
                    pkgitem.ppackagetype = "website";
                    pkgitem.psort = sort;
                    pkgitem.ppackvalue = website.pwebsiteurl;
                    repinfo.ppackageslist.Add(pkgitem);
                }
                repinfo.ppaper = Common.GetPapers(Current.LessionId);

                repinfo.pteacherpaper = Common.GetTeacherPapers(Current.LessionId);
                repinfo.pteachertask = Common.GetTeacherTasks();
                repinfo.pprobe = Common.GetProbes(Current.LessionId);
                repinfo.pactivity = Common.GetActivities(Current.LessionId);
                // The lesson's own TeacherId is passed here, not the puserid returned by the login
                // call.
                repinfo.pshaikeinfo = ClassModel.Utility.Common.GetShaikeInfo(Current.LessionId, Current.TeacherId);
                #endregion

                repinfo.pserviceurl = new List<LessionServiceInfo>();
                repinfo.pserviceurl.Add(new LessionServiceInfo() { serviceid = 1, url = Config.StatisticsLocalUrl });
                repinfo.pservice = (long)LicenseData.Instance.GetData(LicenseDataType.Service);
                repinfo.pscreens = Common.GetScreens();
                repinfo.pclasswebsites = Global.Instance.ClassWebsites;
                repinfo.pprimaryscreenindex = _global.Current.PrimaryScreenIndex;
                repinfo.CurrentTask = new CurrentTask();
                if (ConstData.Utility.LessionState.Instance.CurrentTask != null)
                {
                    repinfo.CurrentTask.TaskID = ConstData.Utility.LessionState.Instance.CurrentTask.taskid;
                    repinfo.CurrentTask.TaskType = (int)ConstData.Utility.LessionState.Instance.CurrentTask.type;
                }

                #region 预习作业
                // Any exception while reading the preparatory homework leaves pprehomework null.
                // On success, it holds one anonymous object with paperId and PaperName, taken from
                // pauuid and paname.
                try
                {
                    StudentExamintionContentNew content = GetPreHomeworkContent();
                    repinfo.pprehomework = new List<object>() { 
                        new {paperId = content.pauuid, PaperName = content.paname }
                    };

                }
                catch
                {
                    repinfo.pprehomework = null;
                }

                #endregion

                #region 学员头像本地地址
                // Gives clients a URL to the local folder of student photos.
                repinfo.pstudentsurl = Common.GetStudentPhotoDir().GetUrl();
                #endregion

                repinfo.pstudents = new List<OnlineStudentState>();
                #region 已经登录的学生信息
                var dbResults = dbContext.Users.Where(s => s.UserType == (int)UserType.Student);
                Dictionary<string, StudentGroup> groups = dbContext.GetLessonStudentGroup(Current.LessionId);
                // This follows the same grouping rules as the new-class login, except that
                // GroupState is not reset when the lesson has no groups.
                if (groups.Count <= 0)
                {
                    repinfo.pisgroup = 0;
                    repinfo.pgroupcount = 0;
                }
                else
                {
                    if (groups.Count > 0 && ClassroomFacade.Instance.ClassRoom.GroupState== (int)GroupState.Grouped)
                    {
                        repinfo.pisgroup = 1;
                        repinfo.pgroupcount = dbContext.GetGroupCount(Current.LessionId);
                    }
                    else
                    {
                        repinfo.pisgroup = 0;
                        repinfo.pgroupcount = 0;
                    }
                }

                // Each online student entry adds homework and guidance results as 0/1 flags, plus
                // gender, to the login and group fields.
                foreach (User student in dbResults)
                {
                    OnlineStudentState offstudentState = new OnlineStudentState();
                    offstudentState.pip = student.IpAddress;
                    offstudentState.pstudentid = student.UserId;
                    offstudentState.pstudentname = student.UserName;
                    offstudentState.plogin = student.IsOnline ? 1 : 0;
                    offstudentState.phomework = student.HasHomeworkResult ? 1 : 0;
                    offstudentState.pguidance = student.HasGuidanceResult ? 1 : 0;
                    offstudentState.pgender = student.Gender;
                    if (groups != null && groups.ContainsKey(student.UserId))
                    {
                        offstudentState.pgroup = groups[student.UserId].rgroupid;
                        offstudentState.pgroupname = groups[student.UserId].rgroupname;
                    }
                    else
                    {
                        offstudentState.pgroup = "0";
                        offstudentState.pgroupname = "未分组";
                    }
                    repinfo.pstudents.Add(offstudentState);
                }
                #endregion
                return repinfo;
            }
        }
        #endregion

        /// <summary>
        /// 学生登录离线课程信令处理
        /// </summary>
        /// <param name="connectionId"></param>
        /// <param name="ip"></param>
        /// <param name="rsid"></param>
        /// <param name="name"></param>
        /// <param name="pver"></param>
        public OfflineStudentResponseInfo OfflineStudentLogOn(long connectionId, string ip, string rsid, string name, string pver)
        {
            // Logs the call with its connection id, IP, session id and name at debug level.
            TRACEBoard.Logger.Logger.Instance.Debug("Global::OfflineStudentLogOn(connectionId={0}, ip={1}, sid={2}, name={3})", connectionId, ip, rsid, name);
            // The checks run in order. Preclass mode is refused first. A lesson with status None
            // then gets message 041. A missing lesson, or any status other than Starting, then
            // gets message 039.
            if (_global.ClassModeType == Enums.BeginClassMode.Preclass)
                throw new ClassModelException(ResourceCulture.Instance.GetString("repeatclass_text_020"));
            if (Current != null && Current.LessionStatus == (int)LessionStatus.None)
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_041"));
            if (Current == null || Current.LessionStatus != (int)LessionStatus.Starting)
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_039"));

            // The student login runs before the data context opens and before the courseware
            // checks below. If those checks throw, the login call has already happened.
            User student = OfflineUtil.Instance.StudentLogOn(connectionId, ip, rsid, name, "", pver);
            using (DataContext dbContext = new DataContext())
            {
                OfflineStudentResponseInfo repinfo = new OfflineStudentResponseInfo();
                repinfo.plessionid = Current.LessionId;
                repinfo.pcode = Current.Code;
                repinfo.pstudentname = student.UserName;
                repinfo.pstudentid = student.UserId;
                repinfo.ppointname = Current.PointName;
                // Reports 1 when a teacher object is currently held by the shared Global instance,
                // otherwise 0.
                repinfo.pteacherislogin = Global._global.Teacher == null ? 0 : 1;
                repinfo.pservice = new List<LessionServiceInfo>();
                repinfo.pservice.Add(new LessionServiceInfo() { serviceid = 1, url = Config.StatisticsLocalUrl });
                repinfo.pstuoperatingenable = ConstData.Utility.LessionState.Instance.StuOperatingEnable;


                // The lesson's default package must have a resource with a non-empty path. If not,
                // the login fails with a localized message.
                Resource resource = dbContext.Resources.Where(r => r.PackageId == PackageIds.LessionDefaultPackageId).FirstOrDefault();
                if (resource == null || string.IsNullOrEmpty(resource.Path))
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_006"));
                // The image folder is an "img" sibling of the resource's directory. A resource at
                // root/pkg/res/index.html gives directory root/pkg/res, parent root/pkg, and
                // folder root/pkg/img.
                string coursewarePath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(resource.Path)).FullName, "img");
                // The folder is created when absent, so a package without images reports zero
                // pages instead of failing.
                if (!Directory.Exists(coursewarePath))
                    Directory.CreateDirectory(coursewarePath);
                repinfo.ppageurl = coursewarePath.GetUrl();
                // The page count is the number of .jpg files directly in the folder. Subfolders
                // are not searched.
                repinfo.ppagecount = Directory.GetFiles(coursewarePath, "*.jpg").Count();
                repinfo.plargepage = Common.GetCoursewareImageLarge(Current.LessionId);
                repinfo.pstudents = new List<OnlineStudentState>();
                #region 已经登录的学生信息
                var dbResults = dbContext.Users.Where(s => s.UserType == (int)UserType.Student);
                Dictionary<string, StudentGroup> groups = dbContext.GetLessonStudentGroup(Current.LessionId);
                // With no groups, every group field is 0 and pstudents stays empty. Only a grouped
                // lesson fills the student list.
                if (groups.Count <= 0)
                {
                    repinfo.pisgroup = 0;
                    repinfo.pgroupcount = 0;
                    repinfo.pgroupid = 0;
                }
                else
                {
                    if (groups.Count > 0 && ClassroomFacade.Instance.ClassRoom.GroupState== (int)GroupState.Grouped)
                    {
                        repinfo.pisgroup = 1;
                        repinfo.pgroupcount = dbContext.GetGroupCount(Current.LessionId);
                        #region 同组的学生生成一张列表
                        // A student without a group entry is treated as group "0".
                        var groupStr = "0";
                        if (groups != null && groups.ContainsKey(student.UserId))
                        {
                            groupStr = groups[student.UserId].rgroupid;
                        }
                        // The group id must be a numeric string. int.Parse throws FormatException
                        // for any other value.
                        repinfo.pgroupid = int.Parse(groupStr);
                        foreach (User student1 in dbResults)
                        {
                            OnlineStudentState onlinestudentState = new OnlineStudentState();
                            onlinestudentState.pip = student1.IpAddress;
                            onlinestudentState.pstudentid = student1.UserId;
                            onlinestudentState.pstudentname = student1.UserName;
                            onlinestudentState.plogin = student1.IsOnline ? 1 : 0;
                            onlinestudentState.phomework = student1.HasHomeworkResult ? 1 : 0;
                            onlinestudentState.pguidance = student1.HasGuidanceResult ? 1 : 0;
                            onlinestudentState.pgender = student1.Gender;

                            if (groups != null && groups.ContainsKey(student1.UserId))
                            {
                                onlinestudentState.pgroup = groups[student1.UserId].rgroupid;
                                onlinestudentState.pgroupname = groups[student1.UserId].rgroupname;
                            }
                            else
                            {
                                onlinestudentState.pgroup ="0";
                                onlinestudentState.pgroupname = "未分组";
                            }

                            // Only students whose group string equals the caller's are listed,
                            // including the caller when present. An ungrouped caller ("0")
                            // therefore receives all ungrouped students.
                            if (onlinestudentState.pgroup == groupStr)
                            { repinfo.pstudents.Add(onlinestudentState); }

                        }
                        #endregion
                    }
                    else
                    {
                        // Groups that exist without Grouped state also leave pstudents empty and
                        // report all group fields as 0.
                        repinfo.pisgroup = 0;
                        repinfo.pgroupcount = 0;
                        repinfo.pgroupid = 0;

                    }
                }
                #endregion
                return repinfo;
            }
        }
    }
}
