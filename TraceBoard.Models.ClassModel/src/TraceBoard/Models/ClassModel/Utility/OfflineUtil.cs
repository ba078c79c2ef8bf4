/*
 * Implements classroom log-on for offline mode as a singleton, storing users through DataContext
 * and mirroring them into ClassroomFacade.Instance.ClassRoom.UserCached. Teachers are keyed by
 * _welneZoInfo.TeacherId, students by their sid, and vote users by the id passed in. Each log-on
 * either creates a row or refreshes the existing one with the new connection, address and activity
 * time. A name clash is rejected with a ClassModelException carrying a localized message. Every
 * log-on method opens and disposes its own DataContext, so no database state is held between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.Entity;
using TraceBoard.Models.ClassModel.Data;
using System.Data.Common;
using TraceBoard.Models.ClassModel.Utility;
using System.IO.Compression;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Data;
using Newtonsoft.Json;
using System.Text;
using TraceBoard.Models.License;
using TraceBoard.Internationality;
using TraceBoard.Models.Exceptions;

namespace TraceBoard.Models.ClassModel.Utility
{
    public class OfflineUtil : ClassroomAccessBase
    {
        /// <summary>
        /// Created eagerly by the field initializer; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static OfflineUtil _instance = new OfflineUtil();
        public static OfflineUtil Instance { get { return _instance; } }

        private string _userId = string.Empty;
        private string _lessionId = string.Empty;
        private string _rsid = string.Empty;

        private Dictionary<string, string> _sessions = new Dictionary<string, string>();      

        private OfflineUtil()
        {

        }

        public override void InitClassData()
        { 

        }
        public override Sid GetSid(string rosver, string rpubver, string rchannel)
        {
            // Format "N" yields 32 hex digits without hyphens, so every call hands out a fresh
            // session id; pconfig carries the license Module value cast to long.
            string _psid = Guid.NewGuid().ToString("N");
            return new Sid() { psid = _psid, pconfig = (long)LicenseData.Instance.GetData(Models.License.LicenseDataType.Module) };
        }
        public override UserInfo TeacherLogOn(long connectionId, string ip, string sid, string name, string pwd)
        {
            using (var db = new DataContext())
            {
                var user = db.Users.Find(_welneZoInfo.TeacherId);
                if (user != null)
                {
                    // A different sid on a teacher still marked online means another session holds
                    // the teacher account, so this log-on is refused before anything is changed.
                    if (user.Sid != sid && user.IsOnline == true)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_040"));
                    }

                    user.IpAddress = ip;
                    user.IsOnline = true;
                    user.LastActiveTime = DateTime.Now.Ticks;

                    // The previous connection id is kept in OrignalConnectionId before it is
                    // replaced, so the row records both the old and the new connection.
                    user.OrignalConnectionId = user.ConnectionId;
                    user.ConnectionId = connectionId;
                    // The cached copy below is looked up by the sid still stored on the row, which
                    // is why user.Sid is only overwritten after the cache update; the cache entry
                    // also receives the new sid.
                    db.Entry(user).State = EntityState.Modified;
                    //更新UserCached数据
                    var cuser = ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.Sid == user.Sid).FirstOrDefault();
                    if (cuser != null)
                    {
                        cuser.UserName = user.UserName;
                        cuser.LastActiveTime = user.LastActiveTime;
                        cuser.ConnectionId = user.ConnectionId;
                        cuser.IsOnline = true;
                        cuser.Sid = sid;
                    }
                    user.Sid = sid;
                }
                else
                {
                    // On the first log-on for this teacher, the row is created with empty login
                    // and display names and with the lesson id of the current class.
                    user = db.Users.Add(new User()
                    {
                        UserId = _welneZoInfo.TeacherId,
                        IpAddress = ip,
                        ConnectionId = connectionId,
                        Sid = sid,
                        IsOnline = true,
                        LastActiveTime = DateTime.Now.Ticks,
                        UserType = (int)UserType.Teacher,
                        LoginName = "",
                        UserName = "",
                        LessionId = _welneZoInfo.LessionId,
                    });
                    //添加UserCached数据
                    if (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).Count() <= 0)
                    {
                        // Added only when no cached user already has this UserId, so repeated
                        // first log-ons do not duplicate cache entries.
                        ClassroomFacade.Instance.ClassRoom.UserCached.Add(user);
                    }
                }
                // A single SaveChanges persists whichever branch ran.
                db.SaveChanges();
                return new UserInfo()
                {
                    plgnname = user.LoginName,
                    prealname = user.UserName,
                    puserid = user.UserId,
                    ptech = (UserType)user.UserType
                };
            }
        }

        public void SaveClassData()
        {

        }

        /// <summary>
        /// Logs on a vote user. The name must not belong to another id, and the row is found by
        /// name first, then by stuid. For example, with a row named A under id 1, ("2","A") throws,
        /// ("1","A") refreshes that row, and ("3","B") with no id 3 creates a new one.
        /// </summary>
        public User VoteStudentLogOn(string stuid, string stuname)
        {
            string userid = stuid;
            bool newUser = false;
            var db = new DataContext();
            try
            {                
                var user = db.Users.Where(u => u.LoginName == stuname).FirstOrDefault();
                if (user != null && user.UserId != stuid)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_008"));
                }

                if (user == null)
                {
                    newUser = false;
                    bool hasId = db.Users.Where(u => u.UserId == stuid).Count() > 0;
                    if (!hasId)
                    {
                        newUser = true;
                    }
                    else
                    {
                        user = db.Users.Where(u => u.UserId == stuid).FirstOrDefault();
                    }
                }

                if (newUser)
                {
                    userid = stuid;
                    // A new vote user uses stuid as UserId, pvoteid and Sid. It is stored with
                    // IsOnline false and connection 0, and it is not added to UserCached.
                    user = new User()
                    {
                        IpAddress = string.Empty,
                        ConnectionId = 0,
                        LessionId = _welneZoInfo.LessionId,
                        UserId = userid,
                        pvoteid = userid,
                        Sid = stuid,
                        Gender = 1,
                        UserType = (int)UserType.Vote,
                        LoginName = stuname,
                        UserName = stuname,
                        IsOnline = false,
                        LastActiveTime = DateTime.Now.Ticks,
                        PVer = string.Empty
                    };

                    db.Users.Add(user); 

                    db.SaveChanges();
                }
                else
                {
                    // An existing row is marked online with connection 0 and no IP address, and
                    // both of its names are overwritten with stuname.
                    user.Sid = stuid;
                    user.OrignalConnectionId = user.ConnectionId;
                    user.IpAddress = string.Empty;
                    user.LoginName = stuname;
                    user.UserName = stuname;
                    user.IsOnline = true;
                    user.LastActiveTime = DateTime.Now.Ticks;
                    user.PVer = string.Empty;
                    user.ConnectionId = 0;
                    db.Entry(user).State = EntityState.Modified;
                    db.SaveChanges();
                }
                return user;
            }
            finally
            {
                // The context is disposed whether the method returns or throws, including when the
                // ClassModelException for a clashing name is thrown.
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// Logs on a student keyed by sid. A name already used with another sid is rejected.
        /// Otherwise the row found by name, or failing that by sid, is refreshed, and a new row is
        /// created only when neither matches.
        /// </summary>
        public override User StudentLogOn(long connectionId, string ip, string sid, string name, string password, string pver)
        {
            var db = new DataContext();
            try
            {                
                var user = db.Users.Where(u => u.LoginName == name).FirstOrDefault();
                if (user != null && user.Sid != sid)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_008"));
                }

                bool newUser = false;
                if (user == null)
                {
                    newUser = false;
                    bool hasSid = db.Users.Where(u => u.Sid == sid).Count() > 0;
                    if (!hasSid)
                    {
                        newUser = true;
                    }
                    else
                    {
                        user = db.Users.Where(u => u.Sid == sid).FirstOrDefault();
                    }
                }

                if (newUser)
                {
                    // A new student gets a fresh 32-hex-digit GUID as UserId; the sid is what
                    // links later log-ons back to this row.
                    var userid = Guid.NewGuid().ToString("N");
                    user = new User()
                    {
                        IpAddress = ip,
                        ConnectionId = connectionId,
                        LessionId = _welneZoInfo.LessionId,
                        UserId = userid,
                        Sid = sid,
                        Gender = 1,
                        UserType = (int)UserType.Student,
                        LoginName = name,
                        UserName = name,
                        IsOnline = true,
                        LastActiveTime = DateTime.Now.Ticks,
                        PVer = pver
                    };

                    db.Users.Add(user);
                    db.SaveChanges();
                    //添加UserCached数据
                    if (ClassroomFacade.Instance.ClassRoom.UserCached.Count(u => u.UserId == user.UserId) <= 0)
                    {
                        // Added to the cache only after SaveChanges has succeeded, and only if no
                        // cached user shares the UserId.
                        ClassroomFacade.Instance.ClassRoom.UserCached.Add(user);
                    }
                }
                else
                {
                    // OrignalConnectionId receives the connection being replaced before
                    // ConnectionId takes the new value.
                    user.Sid = sid;
                    user.OrignalConnectionId = user.ConnectionId;
                    user.IpAddress = ip;
                    user.LoginName = name;
                    user.UserName = name;
                    user.IsOnline = true;
                    user.LastActiveTime = DateTime.Now.Ticks;
                    user.PVer = pver;
                    user.ConnectionId = connectionId;
                    db.Entry(user).State = EntityState.Modified;
                    db.SaveChanges();
                    //更新UserCached数据
                    var cuser = ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.Sid == user.Sid).FirstOrDefault();
                    // The cache is matched by the sid just written to the row, so only an entry
                    // already carrying this sid is refreshed; a missing entry is not added here.
                    if (cuser != null)
                    {
                        cuser.UserName = user.UserName;
                        cuser.LastActiveTime = user.LastActiveTime;
                        cuser.ConnectionId = user.ConnectionId;
                        cuser.IsOnline = true;
                    }
                }
                return user;
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

       
    }
}
