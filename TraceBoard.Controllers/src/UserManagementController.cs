/*
 * Handles client session and user actions for the classroom server: session id requests, teacher
 * and student logon in online and offline modes, reconnect, heartbeats, kicking students, and
 * pushing web URLs or network permission to student devices. Most methods hand the state change to
 * ClassroomFacade.Instance.UserManagement and then use Response to notify other connections. Logon
 * and reconnect follow one sequence: the facade call, an optional StudentState push to the
 * teacher's connection, Response.UpdateConnection from the user's original connection id to its
 * current one, then Response.SendBuffer with the client's rmsgid header. Bad input is reported by
 * throwing, except in ResumeConnection, which returns a status object.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Text;
using TraceBoard.Core;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Internationality;
using TraceBoard.Models.License;
using TraceBoard.Models.Activities;
using WelneZo.LogNumAttribute;
namespace TraceBoard.Controllers
{
    /// <summary>
    /// 用户管理
    /// </summary>
    public class UserManagementController : LogNumControllerBase
    {
        /// <summary>
        /// Lock shared by both student logon methods, so concurrent student logons run the teacher
        /// notification, connection remapping and buffer replay one at a time; the facade logon
        /// call itself runs outside it.
        /// </summary>
        private object syncLogOn = new object();

        /// <summary>
        /// sid验证
        /// </summary>
        /// <param name="rosver">操作系统版本</param>
        /// <param name="rpubver"></param>
        /// <param name="rchannel"></param>
        /// <returns></returns>
        public ActionResult GetSid(string rosver, string rpubver, string rchannel)
        {
            // The request's connection id goes to the facade with the client's OS version, version
            // and channel values, and the resulting Sid is serialized as JSON.
            Sid sid = ClassroomFacade.Instance.UserManagement.GetSid(Request.ConnectionId, rosver, rpubver, rchannel);
           return  new ObjectJsonResult(sid);
        }
        /// <summary>
        /// 扫码上课
        /// </summary>
        /// <param name="riinum"></param>
        /// <remarks>
        /// {json契约:0306-010}
        /// </remarks>
        /// <returns></returns>
        public ActionResult ScancodeBeginClass(string riinum)
        {
            //关闭上一次访问云资源空间的预览页面
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, -1, true).Close(true);
            // When a class is already in progress, no new class is started; every connected client
            // instead receives ScanCodeBeginclassSuccess with rresult 0. Otherwise the lesson
            // facade starts the class from riinum.
            if (ClassConfig.Instance.ClassInProcessing)
            {
                JApplication.Current.JServer.SendToAll((int)ResponseCommandType.ScanCodeBeginclassSuccess, new { rresult =0});
            }
            else
            {
                ClassroomFacade.Instance.Lession.ScancocodeBeginClass(riinum);
            }
            
            // Returns true in both branches; the real outcome reaches clients through the
            // broadcast or through the lesson facade.
            return new ObjectJsonResult(true);
        }
        /// <summary>
        /// 恢复连接
        /// </summary>
        /// <remarks>
        /// 此协议用于网络暂时断开后,重连接后本方需要重新获取的信息.
        /// {json契约: 0201-006}
        /// 恢复连接;重连业务消息处理;
        /// </remarks>
        /// <returns>
        /// pstatus:1重连成功 2重连失败 3更新的sessionid与旧的不一致 4课堂还没开始 5其他未知错误
        /// </returns>
        public ActionResult ResumeConnection(string ruserid)
        {
            ResumeConnectionStatus ret = new ResumeConnectionStatus();
            // Unlike the other methods, failures here return a ResumeConnectionStatus rather than
            // throwing, so the client always gets a status object it can inspect.
            if (string.IsNullOrWhiteSpace(ruserid))
            {
                ret.pstatus = ResumeErrorCode.UserError;//3
                ret.pmessage = string.Format(ResourceCulture.Instance.GetString("common_message_001"), "ruserid ");
                return new ObjectJsonResult(ret);
            }

            // Reconnecting is only meaningful during a class, so outside one the request is
            // answered with UserError and no session state is touched.
            if (ClassConfig.Instance.ClassInProcessing == false)
            {
                ret.pstatus = ResumeErrorCode.UserError;//3
                ret.pmessage = string.Format(ResourceCulture.Instance.GetString("classmodel_message_057"), "ruserid ");
                return new ObjectJsonResult(ret);
            }

            try
            {
                // Logged before the facade call so the IP, user id and rsid header are recorded
                // even if the resume fails.
                Logger.Info("ResumeConnection ip:{0}, userid:{1}, sessionid:{2}", Request.IpAddress.ToString(), ruserid, Request.Header["rsid"]);
                ret = ClassroomFacade.Instance.UserManagement.ResumeConnection(Request.ConnectionId, (string)Request.Header["rsid"], ruserid, Request.IpAddress.ToString());
                // Teacher notification, connection remapping and buffer replay run only on
                // Success; any other status from the facade is returned to the client unchanged.
                if (ret.pstatus == ResumeErrorCode.Success)
                {
                    var user = ClassroomFacade.Instance.UserManagement.GetUser(ruserid);

                    // The teacher is told about a returning user only when a teacher is present
                    // and the user is a student; the push carries rstatus 1 and the student's
                    // group id from GetGroupID.
                    if (ClassroomFacade.Instance.ClassRoom.Teacher != null && user.UserType == (int)UserType.Student)
                    {
                        int rgroupid = ClassroomFacade.Instance.UserManagement.GetGroupID(ruserid);
                        //向老师端推送消息
                        Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentState, new { rstudentid = user.UserId, rstudentname = user.UserName, rstatus = 1, rip = user.IpAddress, rgroupid = rgroupid });
                    }
       
                    //更新连接ID
                    Response.UpdateConnection(user.OrignalConnectionId, user.ConnectionId);
                    //下发所有的缓存协议
                    Response.SendBuffer(user.ConnectionId, (long)Request.Header["rmsgid"]);
                }
            }
            catch (Exception e)
            {
                // Any exception inside the try block, whether from the facade, GetUser, the pushes
                // or the header casts, becomes an Others status carrying the exception message
                // instead of propagating.
                ret.pstatus = ResumeErrorCode.Others;//6
                ret.pmessage = e.Message;
            }
            return new ObjectJsonResult(ret);
        }
        /// <summary>
        /// 平板版本获取
        /// </summary>
        /// <param name="rosver"></param>
        /// <param name="rpubver"></param>
        /// <param name="rchannel"></param>
        /// <param name="rtype"></param>
        /// <returns></returns>
        public ActionResult GetPadVersion(string rosver, string rpubver, string rchannel,int rtype)
        {
            // Only negative rtype values are rejected; any non-negative value is used as-is to
            // match a client version's user type.
            if (rtype < 0)
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtype "));
            }

            ClassConfig config = ClassConfig.Instance;
            string ver = string.Empty;
            string osVer = "";
            // rosver is lowercased before matching, and a null rosver leaves osVer empty. For
            // example "Android 9" becomes "android 9", which contains a Platform value of
            // "android".
            if (rosver != null) { osVer = rosver.ToLower(); }
            // The first ClientVersions entry whose UserType equals rtype and whose Platform is a
            // substring of osVer wins, so the list order decides between overlapping platforms.
            var clientApp = config.ClientVersions.FirstOrDefault(v =>
            {
                return (int)v.UserType ==rtype && osVer.Contains(v.Platform);
            });
            if (clientApp != null)
            {
                ver = clientApp.Version;
            }
            // With no match rresult is an empty string; the current class mode is returned either
            // way.
            return new ObjectJsonResult(new { rresult = ver, rmode = ClassroomFacade.Instance.Lession.GetClassMode() });
        }

        /// <summary>
        /// 教师在线登录
        /// </summary>
        /// <param name="rname">教师名称</param>
        /// <param name="rpwd">教师密码</param>
        /// <remarks>
        /// {json契约: 0201-002}
        /// 在线环境下的登录;
        /// </remarks>
        /// <returns></returns>
        public ActionResult OnlineTeacherLogOn(string rname, string rpwd)
        {
            // Null or whitespace name and password are turned into empty strings and passed on,
            // whereas student logon throws for them.
            rname = string.IsNullOrWhiteSpace(rname) ? "" : rname;
            rpwd = string.IsNullOrWhiteSpace(rpwd) ? "" : rpwd;
            var info = ClassroomFacade.Instance.UserManagement.OnlineTeacherLogOn(Request.ConnectionId, Request.IpAddress.ToString(), (string)Request.Header["rsid"], rname, rpwd);
            // Set only after the facade call returns, so a logon that throws leaves the flag
            // untouched.
            ClassConfig.Instance.TeaherIsLogin = true;
            // The teacher is read back from the classroom to get its original and current
            // connection ids; the connection is remapped before buffered messages are replayed to
            // the current id.
            var user = ClassroomFacade.Instance.ClassRoom.Teacher;
            Response.UpdateConnection(user.OrignalConnectionId, user.ConnectionId);
            Response.SendBuffer(user.ConnectionId, (long)Request.Header["rmsgid"]);
            return new ObjectJsonResult(info);
        }

        /// <summary>
        /// 学生在线登录
        /// </summary>
        /// <remarks>
        /// {json契约: 0201-001}
        /// 在线环境下的登录;
        /// </remarks>
        /// <returns></returns>
        public ActionResult OnlineStudentLogOn(string rname, string rpwd)
        {
            // Gates run in order: free license with zero free student count, expired license, then
            // wireless network without IsAllowWifi, and only then parameter checks; each throws,
            // so no logon happens.
            if (LicenseValidater.AuthType == AuthorizationType.FreeVersion && ClassConfig.Instance.FreeStuCount == 0)
            {
                throw new ClassModelException("智动课堂授权未成功,无法使用此功能！");
            }
            if (LicenseValidater.AuthType == AuthorizationType.ExpiredVersion)
			{
				throw new ClassModelException("您正在使用的产品已过期，不能使用此功能，如需要使用请续费，谢谢！");
			}
            if(ClassConfig.Instance.NetWorkResult == NetworkResult.UseWireless && !ClassConfig.Instance.IsAllowWifi)
            {
                throw new ClassModelException("无线网络环境下学生端无法登录,建议使用有线网络上课！");
            }
            if (string.IsNullOrWhiteSpace(rname))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rname "));
            }
            if (string.IsNullOrWhiteSpace(rpwd))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rpwd "));
            }

            // The rpver header is forwarded to the facade as the client's version.
            string ver = Request.Header["rpver"].ToString();

            var info = ClassroomFacade.Instance.UserManagement.OnlineStudentLogOn(Request.ConnectionId, Request.IpAddress.ToString(), (string)Request.Header["rsid"], rname, rpwd, ver);
            // Inside the lock the teacher gets a StudentState push with rstatus 1, the student's
            // connection is remapped, buffered messages are replayed, and the student's activity
            // status is restored.
            lock (syncLogOn)
            {
                if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
                {
                    Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentState, new { rstudentid =info.pstudentid, rstudentname = info.pstudentname, rstatus =1, rip = Request.IpAddress.ToString(), rgroupid = info.pgroupid });
                }
                // The user is looked up by the student id the facade returned, to get its original
                // and current connection ids.
                var user = ClassroomFacade.Instance.UserManagement.GetUser(info.pstudentid);
                Response.UpdateConnection(user.OrignalConnectionId, user.ConnectionId);
                Response.SendBuffer(user.ConnectionId, (long)Request.Header["rmsgid"]);
                //考虑到为解决在离线时，若离线学生上线重连需要获取学生当前的活动内容
                ClassroomFacade.Instance.UserStatus.UserStatusRecover(info.pstudentid);
            }
            return new ObjectJsonResult(info);
        }


        /// <summary>
        /// 获取sid
        /// </summary>
        /// <param name="rosver">操作系统版本</param>
        /// <param name="rpubver"></param>
        /// <param name="rchannel"></param>
        /// <returns></returns>
        public ActionResult WelneZoGetSid(string rosver, string rpubver, string rchannel)
        {
            Logger.Info(" WelneZo获取SID, 协议ID:400001");
            Sid sid = ClassroomFacade.Instance.UserManagement.WelneZoGetSid(Request.ConnectionId, rosver, rpubver, rchannel);
            return new ObjectJsonResult(sid);
        }

        /// <summary>
        /// 教师离线登录
        /// </summary>
        /// <remarks>
        /// {json契约: 0201-007}
        /// 离线环境下的登录;
        /// </remarks>
        /// <returns></returns>
        [STAThread]
        public ActionResult OfflineTeacherLogOn()
        {
            var info = ClassroomFacade.Instance.UserManagement.OfflineTeacherLogOn(Request.ConnectionId, Request.IpAddress.ToString(), (string)Request.Header["rsid"]);
            ClassConfig.Instance.TeaherIsLogin = true;
            var user = ClassroomFacade.Instance.ClassRoom.Teacher;
            Response.UpdateConnection(user.OrignalConnectionId, user.ConnectionId);
            Response.SendBuffer(user.ConnectionId, (long)Request.Header["rmsgid"]);
            return new ObjectJsonResult(info);
        }

        /// <summary>
        /// 学生离线登录
        /// </summary>
        /// <remarks>
        /// {json契约: 0201-008}
        /// 离线环境下的登录;
        /// </remarks>
        /// <returns></returns>
        public ActionResult OfflineStudentLogOn(string rname)
        {
            // Applies the same three license and network gates as online logon, but rname is
            // passed on without an emptiness check and no password is taken.
            if (LicenseValidater.AuthType == AuthorizationType.FreeVersion && ClassConfig.Instance.FreeStuCount == 0)
            {
                throw new ClassModelException("智动课堂授权未成功,无法使用此功能！");
            }
            if (LicenseValidater.AuthType == AuthorizationType.ExpiredVersion)
			{
				throw new ClassModelException("您正在使用的产品已过期，不能使用此功能，如需要使用请续费，谢谢！");
			}
			if(ClassConfig.Instance.NetWorkResult == NetworkResult.UseWireless && !ClassConfig.Instance.IsAllowWifi)
			{
				throw new ClassModelException("无线网络环境下学生端无法登录,建议使用有线网络上课！");
			}
            string ver = Request.Header["rpver"].ToString();
            var info = ClassroomFacade.Instance.UserManagement.OfflineStudentLogOn(Request.ConnectionId, Request.IpAddress.ToString(), (string)Request.Header["rsid"], rname,  ver);
            // Unlike the online path, UserStatusRecover runs after the lock is released, so it can
            // overlap with another student's logon.
            lock (syncLogOn)
            {
                if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
                {
                    Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentState, new { rstudentid = info.pstudentid, rstudentname = info.pstudentname, rstatus =1, rip = Request.IpAddress.ToString(),rgroupid=info.pgroupid});
                }
                var user = ClassroomFacade.Instance.UserManagement.GetUser(info.pstudentid);
                Response.UpdateConnection(user.OrignalConnectionId, user.ConnectionId);
                Response.SendBuffer(user.ConnectionId, (long)Request.Header["rmsgid"]);
            }
            //考虑到为解决在离线时，若离线学生上线重连需要获取学生当前的活动内容
            ClassroomFacade.Instance.UserStatus.UserStatusRecover(info.pstudentid);
            return new ObjectJsonResult(info);
        }

        /// <summary>
        /// 踢出学生
        /// </summary>
        /// <param name="rstudentid"></param>
        /// <remarks>
        /// {json契约:03201-016}
        /// </remarks>
        /// <returns></returns>
        public ActionResult KickStudent(string rstudentid)
        {
            // Only an empty id is rejected here; the id is then resolved through
            // ClassRoom.GetStudent.
            if (string.IsNullOrWhiteSpace(rstudentid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            }
            // The kick command is pushed to the connection id looked up before the facade's
            // KickStudent runs.
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid).ConnectionId, (int)ResponseCommandType.KickStudent);
            ClassroomFacade.Instance.UserManagement.KickStudent(rstudentid);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Pad响应心跳
        /// </summary>
        /// <param name="ruserid">用户ID</param>
        /// <remarks>
        /// {json契约:03201-014}
        /// </remarks>
        /// <returns>Void</returns>
        public ActionResult PadPingResponse(string ruserid)
        {
            if (string.IsNullOrWhiteSpace(ruserid))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "ruserid"));
            }
            // Each heartbeat records the user's last active time together with the connection it
            // arrived on.
            ClassroomFacade.Instance.UserStatus.UpdateLastActiveTime(ruserid, Request.ConnectionId);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 网址下发
        /// </summary>
        /// <param name="rweburl">下发的网址</param>
        /// <param name="rstudents">学生集合</param>
        /// <remarks>
        /// {json契约:03201-020}
        /// </remarks>
        /// <returns>
        /// void
        /// </returns>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "03", Fun3 = "02", Fun4 = "04", Description = "智动课堂,通用,上课功能,学生活动,网址下发")]
        public ActionResult StudentOpenWebUrl(string rweburl, RStudentOpenWeb[] rstudents)
        {
            if (string.IsNullOrWhiteSpace(rweburl))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rweburl "));
            }
            // A non-empty rstudents targets only the listed ids that GetUser finds, skipping
            // unknown ids without error; a null or empty array sends the URL to every student in
            // the classroom.
            if (rstudents != null && rstudents.Length > 0)
            {
                foreach (var s in rstudents)
                {
                    var u = ClassroomFacade.Instance.UserManagement.GetUser(s.rstudentid);
                    if (u != null)
                    {
                        Response.PushDataTo(u.ConnectionId, (int)ResponseCommandType.StudentOpenWebUrl, new { rweburl = rweburl });
                    }
                }
            }
            else
            {
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => { Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.StudentOpenWebUrl, new { rweburl = rweburl }); });
            }
        
            return new BooleanJsonResult(true);
        }

/// <summary>
        /// 互联网访问权限
        /// </summary>
        /// <param name="rstudents">学生集合</param>
        /// <remarks>
        /// {json契约:03201-027}
        /// </remarks>
        /// <returns>
        /// void
        /// </returns>
        public ActionResult StudentNetworkPermission(RStudentNetworkEnable[] rstudents)
        {
            // Each entry carries its own renable value, so one call can enable some students and
            // disable others; ids that GetUser does not find are skipped.
            foreach (var s in rstudents)
            {
                var u = ClassroomFacade.Instance.UserManagement.GetUser(s.rstudentid);
                if (u != null)
                {
                    Response.PushDataTo(u.ConnectionId, (int)ResponseCommandType.StudentNetworkPermission, new {renable=s.renable });
                }
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 获取已经下发的网址
        /// </summary>
        /// <param name="rweburl"></param>
        /// <remarks>
        /// {json契约:03201-020}
        /// </remarks>
        /// <returns>
        /// void
        /// </returns>
        public ActionResult RetrieveWebUrl(string rweburl)
        {
            if (string.IsNullOrWhiteSpace(rweburl))
            {
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rweburl "));
            }

            // Every student is told to retrieve the same URL, and the stored current task is
            // cleared afterwards.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => { Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.RetrieveWebUrl, new { rweburl = rweburl }); });

                //清空保存的活动内容
            TraceBoard.Models.ConstData.Utility.LessionState.Instance.ClearCurrentTask();
            return new BooleanJsonResult(true);
        }


    }
}
