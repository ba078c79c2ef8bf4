using System;
using System.Collections.Generic;
using System.Linq;
using TraceBoard.Core;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 用户（教师、学生、答题器学生）的登录、退出和查询；登录和退出的处理在 Global 中
    /// </summary>
    public class UserActivity : IUserActivity, IHost
    {
        public IServiceHost Host { get; set; }

        public event EventHandler<UserEventArgs> OnLogOn;

        public event EventHandler<UserEventArgs> OnLogOut;

        public Sid GetSid(long connectionId, string rosver, string rpubver, string rchannel)
        {
            return Global.Instance.GetSid(connectionId, rosver, rpubver, rchannel);
        }

        public Sid WelneZoGetSid(long connectionId, string rosver, string rpubver, string rchannel)
        {
            return Global.Instance.WelneZoGetSid(connectionId, rosver, rpubver, rchannel);
        }

        public OfflineTeacherResponseInfo OfflineTeacherLogOn(long connectionId, string ip, string sid)
        {
            var info = Global.Instance.OfflineTeacherLogOn(connectionId, ip, sid);
            RaiseLogOn(info.pteacherid);
            return info;
        }

        public OfflineStudentResponseInfo OfflineStudentLogOn(long connectionId, string ip, string sid, string rname, string pver)
        {
            var info = Global.Instance.OfflineStudentLogOn(connectionId, ip, sid, rname, pver);
            RaiseLogOn(info.pstudentid);
            return info;
        }

        public OnlineTeacherResponseInfo OnlineTeacherLogOn(long connectionId, string ip, string sid, string name, string pwd)
        {
            var info = Global.Instance.OnlineTeacherLogOn(connectionId, ip, sid, name, pwd);
            RaiseLogOn(info.pteacherid);
            return info;
        }

        public OnlineStudentResponseInfo OnlineStudentLogOn(long connectionId, string ip, string sid, string rname, string password, string pver)
        {
            var info = Global.Instance.OnlineStudentLogOn(connectionId, ip, sid, rname, password, pver);
            RaiseLogOn(info.pstudentid);
            return info;
        }

        /// <summary>
        /// 答题器学生登录（答题器编号为学生Id）
        /// </summary>
        public void VoteStudentLogOn(string rstuid, string rname)
        {
            var user = OfflineUtil.Instance.VoteStudentLogOn(rstuid, rname);
            if (OnLogOn != null)
                OnLogOn(this, new UserEventArgs(user));
        }

        public List<User> GetVoteStudents()
        {
            using (var db = new DataContext())
            {
                return db.Users.Where(u => u.UserType == (int)UserType.Vote).ToList();
            }
        }

        public User GetUserByVoteid(string voteid)
        {
            using (var db = new DataContext())
            {
                return db.Users.FirstOrDefault(u => u.pvoteid == voteid);
            }
        }

        /// <summary>
        /// 把答题器编号绑定到学生
        /// </summary>
        public bool UpdateStuInfo(string stuid, string voteid)
        {
            using (var db = new DataContext())
            {
                var user = db.Users.Find(stuid);
                if (user == null)
                    return false;
                user.pvoteid = voteid;
                db.SaveChanges();
                return true;
            }
        }

        public void KickStudent(string studentId)
        {
            Global.Instance.KickStudent(studentId);
        }

        public void LogOut(long connectionId)
        {
            RaiseLogOut(Global.Instance.LogOut(connectionId));
        }

        public void LogOut(string userId)
        {
            RaiseLogOut(Global.Instance.LogOut(userId));
        }

        /// <summary>
        /// 把该连接的用户的在线状态发给教师
        /// </summary>
        public void UserOnlineStatusSend(long connectionID)
        {
            var teacher = Global.Instance.Teacher;
            User user;
            using (var db = new DataContext())
            {
                user = db.Users.FirstOrDefault(u => u.ConnectionId == connectionID);
            }
            if (teacher == null || user == null)
                return;
            JApplication.Current.JServer.SendTo(teacher.ConnectionId, (int)ResponseCommandType.StudentState,
                new { userid = user.UserId, name = user.UserName, action = user.IsOnline ? 1 : 0, ip = user.IpAddress, rgroupid = GetGroupID(user.UserId) });
        }

        public ResumeConnectionStatus ResumeConnection(long connectionId, string rsid, string ruserid, string ip)
        {
            return Global.Instance.ResumeConnection(connectionId, rsid, ruserid, ip);
        }

        public User GetUser(string userId)
        {
            return Global.Instance.GetUser(userId);
        }

        /// <summary>
        /// 学生在本课中所在的组（未分组为 0）
        /// </summary>
        public int GetGroupID(string userid)
        {
            using (var db = new DataContext())
            {
                StudentGroup group;
                int groupId = 0;
                if (db.GetLessonStudentGroup(Global.Instance.Current.LessionId).TryGetValue(userid, out group))
                    int.TryParse(group.rgroupid, out groupId);
                return groupId;
            }
        }

        /// <summary>
        /// 所有学生（包括离线和答题器学生）
        /// </summary>
        public List<User> GetAllStudents()
        {
            return Global.Instance.AllTypeStudents;
        }

        private void RaiseLogOn(string userId)
        {
            if (OnLogOn != null)
                OnLogOn(this, new UserEventArgs(Global.Instance.GetUser(userId)));
        }

        private void RaiseLogOut(User user)
        {
            if (user != null && OnLogOut != null)
                OnLogOut(this, new UserEventArgs(user));
        }
    }
}
