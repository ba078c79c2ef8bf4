/*
 * Handles a student's session in a classroom lesson: logging on to a running lesson, logging out
 * by connection or by user id, kicking a student, resuming a dropped connection, and fetching
 * pre-homework files and the current courseware page. Each method opens its own DataContext and
 * disposes it before returning, so no tracked entities carry over between calls. Both LogOut
 * overloads and ResumeConnection take the syncResum lock, so a disconnect and a reconnect cannot
 * interleave their writes to IsOnline and ConnectionId. Lesson state comes from this.Current, and
 * logon and resume both check its LessionStatus before touching any user data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamFormat;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TRACEBoard.Logger;
using System.Drawing;
using System.Data.Entity;
using TraceBoard.Models.ConstData.Utility;

namespace TraceBoard.Models.ClassModel
{
    partial class Global
    {
        /// <summary>
        /// 学生登入
        /// </summary>
        /// <param name="connectionId">连接ID</param>
        /// <param name="ip">IP地址</param>
        /// <param name="rsid">资源ID（保留项，指定需要的资源ID）</param>
        /// <param name="name">用户名称</param>
        /// <param name="pwd">密码</param>
        /// <param name="pver">登入的版本</param>
        /// <returns>学生登錄訊息</returns>
        public OnlineStudentResponseInfo OnlineStudentLogOn(long connectionId, string ip, string rsid, string name, string pwd, string pver)
        {
            Logger.Instance.Debug("Global::OnlineStudentLogOn(connectionId={0}, ip={1},name={2})"
                , connectionId, ip, name);

            //if the pc of teacher was poweroff, the current lession was null
            if (this.Current == null
                || (this.Current.LessionStatus != (int)LessionStatus.Running
                    && this.Current.LessionStatus != (int)LessionStatus.Practicing))
            {
                // Logon is refused when there is no current lesson or its status is neither
                // Running nor Practicing. For example, a status of Pause throws message_039 here.
                throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_039"));
            }

            if (this.Current.LessionStatus == (int)LessionStatus.Practicing)
            {
                // Practicing passes the first check but is rejected here with its own message, so
                // only a Running lesson reaches classroomInstance.StudentLogOn.
                throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_041"));
            }

            // 调用StudentLogOn方法进行登入
            User student = classroomInstance.StudentLogOn(connectionId, ip, rsid, name, pwd, pver);

            // The data context is opened only after StudentLogOn succeeds, so a failed login
            // throws before any query runs.
            using (DataContext dc = new DataContext())
            {
                #region OnlineLogOnLessionInitEventHandler

                OnlineStudentResponseInfo logOnInfo = new OnlineStudentResponseInfo();
                logOnInfo.plessionid = this.Current.LessionId;
                logOnInfo.pcode = this.Current.Code;
                logOnInfo.pstudentname = student.UserName;
                logOnInfo.pstudentid = student.UserId;
                logOnInfo.ppointname = this.Current.PointName;
                logOnInfo.pclassname = this.Current.ClassName;
                logOnInfo.pcoursename = this.Current.CourseName;
                logOnInfo.pgender = student.Gender;
                // The flag is 1 when a teacher is set on _global and 0 otherwise.
                logOnInfo.pteacherislogin = _global.Teacher == null ? 0 : 1;
                logOnInfo.pstuoperatingenable = LessionState.Instance.StuOperatingEnable;

                logOnInfo.pservice = new List<LessionServiceInfo>();
                // The service list gets exactly one entry, service id 1, which points at the local
                // statistics URL from Config.
                logOnInfo.pservice.Add(new LessionServiceInfo() { serviceid = 1, url = this.Config.StatisticsLocalUrl });

                // The courseware is the first resource in the lesson's default package. If it is
                // missing or has an empty path, logon fails with message_006.
                Resource courseware = dc.Resources.Where(r => r.PackageId == PackageIds.LessionDefaultPackageId).FirstOrDefault();
                if (courseware == null || string.IsNullOrEmpty(courseware.Path))
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_006"));
                }
                // The image folder is a sibling of the folder that holds the courseware file. For
                // example, a path like root/pkg/files/a.ppt gives the directory root/pkg/files,
                // its parent root/pkg, and the result root/pkg/img.
                string dir = Path.Combine(Directory.GetParent(Path.GetDirectoryName(courseware.Path)).FullName, "img");
                if (!Directory.Exists(dir))
                {
                    // Creating the folder when it is missing means GetFiles below finds zero pages
                    // instead of throwing on a missing directory.
                    Directory.CreateDirectory(dir);
                }
                logOnInfo.ppageurl = dir.GetUrl();
                // The page count is the number of .jpg files directly in the img folder.
                // Subfolders are not searched.
                logOnInfo.ppagecount = Directory.GetFiles(dir, "*.jpg").Count();
                logOnInfo.pstudentsurl = Common.GetStudentPhotoDir().GetUrl();
                logOnInfo.plargepage = Common.GetCoursewareImageLarge(this.Current.LessionId);
                logOnInfo.pstudents = new List<OnlineStudentState>();

                // This query is deferred and only enumerated in the grouped branch below, so
                // ungrouped logons never read the roster.
                var students = dc.Users.Where(s => s.UserType == (int)UserType.Student);
                // The group map is keyed by user id, and each value carries the group id and name
                // as strings.
                Dictionary<string, StudentGroup> groupInfo = dc.GetLessonStudentGroup(Current.LessionId);

                if (groupInfo.Count <= 0)
                {
                    // With no group data, every group field is zero and pstudents stays empty.
                    logOnInfo.pisgroup = 0;
                    logOnInfo.pgroupcount = 0;
                    logOnInfo.pgroupid = 0;
                }
                else
                {
                    // Group data that exists while the classroom is not in the Grouped state is
                    // treated the same as no groups.
                    if (groupInfo.Count > 0 && ClassroomFacade.Instance.ClassRoom.GroupState == (int)GroupState.Grouped)
                    {
                        logOnInfo.pisgroup = 1;
                        logOnInfo.pgroupcount = dc.GetGroupCount(this.Current.LessionId);

                        int studentGroup = 0;
                        if (groupInfo != null && groupInfo.ContainsKey(student.UserId))
                        {
                            // If the student has no entry, or rgroupid is not numeric,
                            // studentGroup stays 0.
                            int.TryParse(groupInfo[student.UserId].rgroupid, out studentGroup);
                        }
                        logOnInfo.pgroupid = studentGroup;

                        // The roster sent back holds only classmates whose group string equals the
                        // caller's group number. Ungrouped users get "0", so a caller with
                        // studentGroup 0 sees the other ungrouped students.
                        foreach (var user in students)
                        {
                            OnlineStudentState singleStu = new OnlineStudentState();
                            singleStu.pip = user.IpAddress;
                            singleStu.pstudentid = user.UserId;
                            singleStu.pstudentname = user.UserName;
                            singleStu.plogin = user.IsOnline ? 1 : 0;
                            singleStu.phomework = user.HasHomeworkResult ? 1 : 0;
                            singleStu.pguidance = user.HasGuidanceResult ? 1 : 0;
                            singleStu.pgender = user.Gender;
                            if (groupInfo != null && groupInfo.ContainsKey(user.UserId))
                            {
                                singleStu.pgroup = groupInfo[user.UserId].rgroupid;
                                singleStu.pgroupname = groupInfo[user.UserId].rgroupname;
                            }
                            else
                            {
                                singleStu.pgroup = "0";
                                singleStu.pgroupname = "未分组";
                            }

                            if (singleStu.pgroup == studentGroup.ToString())
                            {
                                logOnInfo.pstudents.Add(singleStu);
                            }
                        }
                    }
                    else
                    {
                        logOnInfo.pisgroup = 0;
                        logOnInfo.pgroupcount = 0;
                        logOnInfo.pgroupid = 0;
                    }
                }
                // Returning inside the using block still disposes the data context after the
                // response is built.
                return logOnInfo;

                #endregion
            }
        }


        /// <summary>
        /// 用户退出
        /// </summary>
        public User LogOut(long connectionId)
        {
            Logger.Instance.Debug("Global::LogOut(connectionId={0})", connectionId);

            // The lock is shared with the other LogOut overload and with ResumeConnection.
            lock (syncResum)
            {
                try
                {
                    using (DataContext dc = new DataContext())
                    {
                        // The lookup is by the user's current ConnectionId. After ResumeConnection
                        // has moved a user to a new connection, the old id matches nobody and null
                        // is returned.
                        User user = dc.Users.FirstOrDefault(u => u.ConnectionId == connectionId);
                        if (user == null)
                        {
                            return null;
                        }
                        // The entry is marked Modified before IsOnline is changed, so SaveChanges
                        // writes the row back with IsOnline false.
                        dc.Entry<User>(user).State = EntityState.Modified;
                        user.IsOnline = false;
                        dc.SaveChanges();
                        return user;
                    }
                }
                catch (Exception ex)
                {
                    // 断开连接事件(JClient.Disconnect)中调用，抛出会使服务崩溃，只记录
                    Logger.Instance.Error("Global::LogOut(connectionId={0}) 失败:{1}", connectionId, ex);
                    // Any failure is logged and turned into null, so callers cannot tell a
                    // database error from an unknown connection.
                    return null;
                }
            }//lock
        }

        /// <summary>
        /// 用户退出
        /// </summary>
        public User LogOut(string userId)
        {
            Logger.Instance.Debug("Global::LogOut(userId={0})", userId);
            lock (syncResum)
            {
                try
                {
                    using (DataContext dc = new DataContext())
                    {
                        // Find looks the user up by primary key instead of by connection id.
                        User user = dc.Users.Find(userId);
                        if (user == null)
                        {
                            return null;
                        }
                        dc.Entry<User>(user).State = EntityState.Modified;
                        user.IsOnline = false;
                        dc.SaveChanges();
                        return user;
                    }
                }
                catch
                {
                    // Unlike the connection-id overload, this one lets exceptions reach the
                    // caller.
                    throw;
                }
            }//lock
        }

        /// <summary>
        /// 踢人
        /// </summary>
        public void KickStudent(string studentId)
        {
            using (DataContext dc = new DataContext())
            {
                // An unknown id throws message_042.
                User student = dc.Users.Find(studentId);
                if (student == null)
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_042"));
                }
                // Kicking deletes the user row outright rather than marking it offline, so the
                // student must log on again to reappear.
                dc.Users.Remove(student);
                dc.SaveChanges();
            }
        }

        #region 重登相关

        /// <summary>
        /// 重连
        /// </summary>
        public ResumeConnectionStatus ResumeConnection(long connectionId, string rconnectionType, string ruserid, string ip)
        {
            Logger.Instance.Debug("Global::ResumeConnection(connectionId={0}, userid={1}, ip={2})", connectionId, ruserid, ip);

            lock (syncResum)
            {
                using (DataContext dc = new DataContext())
                {
                    ResumeConnectionStatus status = new ResumeConnectionStatus();

                    // Resuming is refused when there is no lesson or it is Practicing, Prepare or
                    // Pause. Any other status, Running included, goes ahead.
                    if (this.Current == null
                        || this.Current.LessionStatus == (int)LessionStatus.Practicing
                        || this.Current.LessionStatus == (int)LessionStatus.Prepare
                        || this.Current.LessionStatus == (int)LessionStatus.Pause)
                    {
                        status.pstatus = ResumeErrorCode.NotStart;
                        status.pmessage = Internationality.ResourceCulture.Instance.GetString("classmodel_message_039");
                        return status;
                    }

                    User user = dc.Users.Find(ruserid);
                    if (user == null)
                    {
                        // An unknown user id is reported through the status object rather than
                        // thrown, and the method still falls through to return it.
                        status.pstatus = ResumeErrorCode.UserError;
                        status.pmessage = Internationality.ResourceCulture.Instance.GetString("common_message_008");
                    }
                    else
                    {
                        dc.Entry<User>(user).State = EntityState.Modified;
                        user.IsOnline = true;
                        // The last-active time is stored as DateTime ticks, not as a DateTime.
                        user.LastActiveTime = DateTime.Now.Ticks;
                        user.IpAddress = ip;
                        // The old connection id is kept in OrignalConnectionId before being
                        // overwritten by the new one.
                        user.OrignalConnectionId = user.ConnectionId;
                        user.ConnectionId = connectionId;
                        dc.SaveChanges();
                        // For a teacher, TeacherAddress follows the address the reconnect came
                        // from.
                        if (user.UserType == (int)UserType.Teacher && TeacherAddress != ip)
                        {
                            TeacherAddress = ip;
                        }
                        status.pstatus = ResumeErrorCode.Success;
                    }
                    // The in-memory UserCached entry is updated with the same online state,
                    // address and connection ids, so it agrees with the database. LastActiveTime
                    // is not copied to it.
                    if (user != null && ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).Count() > 0)
                    {
                        User sessionUser = ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).FirstOrDefault();
                        sessionUser.IsOnline = true;
                        sessionUser.IpAddress = ip;
                        sessionUser.OrignalConnectionId = user.OrignalConnectionId;
                        sessionUser.ConnectionId = user.ConnectionId;
                    }
                    return status;
                }
            }//lock
        }

        #endregion

        #region GetPreHomeworkContent

        /// <summary>
        /// 获取预习作业文件
        /// </summary>
        /// <returns>预习作业文件</returns>
        public StudentExamintionContentNew GetPreHomeworkContent()
        {
            Logger.Instance.Debug("Global::GetPreHomeworkContent()");

            using (DataContext dc = new DataContext())
            {
                // The package must have type "prehomework" and the default pre-homework id, and
                // its Status must not be "NotExists".
                Package package = dc.Packages
                    .Where(p => p.PackageType == "prehomework" && p.PackageId == PackageIds.PreHomeworkDefaultPackageId)
                    .FirstOrDefault();
                if (package == null || (package != null && package.Status == "NotExists"))
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_053"));
                }
                // Only the current teacher's resource in that package is taken as the homework
                // file.
                var resource = dc.Resources.Where(r => r.PackageId == PackageIds.PreHomeworkDefaultPackageId && r.UserId == this.Current.TeacherId);
                if (resource.Count() <= 0)
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_053"));
                }
                // First() is called on an unordered query, so if several resources match, which
                // one is used is not fixed.
                string file = resource.First().Path;
                StudentExamintionContentNew prehomework = Common.GetNewExam(file);
                if (prehomework == null)
                {
                    // A missing package, a missing resource and an unreadable file all produce the
                    // same message_053.
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_053"));
                }
                return prehomework;
            }
        }

        #endregion

        #region 预习作业

        /// <summary>
        /// Returns the student's latest answer: the resource with the highest Order in the
        /// pre-homework package. A student with none gets message_054, formatted with the student
        /// id.
        /// </summary>
        public StudentExamintionAnswerNew GetPreHomeworkStudentAnswer(string studentId)
        {
            Logger.Instance.Debug("Global::GetPreHomeworkStudentAnswer(studentId={0})", studentId);

            using (DataContext dc = new DataContext())
            {
                var resource = dc.Resources
                    .Where(r => r.UserId == studentId && r.PackageId == PackageIds.PreHomeworkDefaultPackageId)
                    .OrderByDescending(r => r.Order);
                if (resource.Count() <= 0)
                {
                    throw new ClassModelException(string.Format(Internationality.ResourceCulture.Instance.GetString("classmodel_message_054"), studentId));
                }
                string file = resource.First().Path;

                return Common.GetNewAnswer(file);
            }
        }

        /// <summary>
        /// Uses the same lookup as GetPreHomeworkStudentAnswer, but returns the path of the
        /// answer's image.
        /// </summary>
        public string GetHomeworkResultImagePath(string studentId)
        {
            Logger.Instance.Debug("Global::GetHomeworkResultImagePath(studentId={0})", studentId);

            using (DataContext dc = new DataContext())
            {
                var resource = dc.Resources
                    .Where(r => r.UserId == studentId && r.PackageId == PackageIds.PreHomeworkDefaultPackageId)
                    .OrderByDescending(r => r.Order);
                if (resource.Count() <= 0)
                {
                    throw new ClassModelException(string.Format(Internationality.ResourceCulture.Instance.GetString("classmodel_message_054"), studentId));
                }
                string file = resource.First().Path;

                // The image path is the answer path with ".json" replaced by ".jpg", so
                // answers/3.json becomes answers/3.jpg. Every ".json" in the path is replaced, and
                // the file's existence is not checked.
                return file.Replace(".json", ".jpg");
            }
        }
        #endregion

        #region 获取当前课件

        /// <summary>
        /// 获取当前课件
        /// </summary>
        public string GetCurrentCoursewarePage()
        {
            Logger.Instance.Debug("Global::GetCurrentCoursewarePage()");

            // Each call makes a new exercise id, 32 hex digits in "N" format, and stores it on
            // Current, so later calls refer to this capture.
            this.Current.CurrentExcerciseId = Guid.NewGuid().ToString("N");

            // Captures are stored under ClassDir/LessionId/activity/TeacherUserId. The folder is
            // created on first use, and this.Teacher must already be set.
            string activitydir = Path.Combine(this.Config.ClassDir, this.Current.LessionId, "activity", this.Teacher.UserId);
            if (!Directory.Exists(activitydir))
            {
                Directory.CreateDirectory(activitydir);
            }

            // The file name is the exercise id, so each call writes a new image rather than
            // overwriting the previous one.
            string activityPageName = Path.Combine(activitydir, string.Format("{0}.jpg", this.Current.CurrentExcerciseId));

            Image image = ClassroomFacade.Instance.Board.CaptureDesktop(100);

            try
            {
                image.Save(activityPageName, System.Drawing.Imaging.ImageFormat.Jpeg);
                return activityPageName.GetUrl();
            }
            finally
            {
                // The captured image is disposed whether or not Save succeeds.
                image.Dispose();
            }
        }

        #endregion
    }
}
