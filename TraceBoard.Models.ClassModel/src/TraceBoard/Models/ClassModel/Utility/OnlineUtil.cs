/*
 * Implements the online variant of the classroom access base as one shared instance. It loads
 * class files listed in a class.xml manifest under the working directory, gets a sid from the
 * cloud service with local license values written into it, and logs students and the teacher on.
 * Both log-on methods open a new DataContext for each call and save their changes to the Users
 * table. They then copy the saved row into ClassroomFacade.Instance.ClassRoom.UserCached so the
 * in-memory cache matches the database. Every failure is raised as a ClassModelException with a
 * localized message.
 */
using System;
using System.Linq;
using System.Text;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using System.IO;
using System.Xml.Linq;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using System.Drawing.Imaging;
using TRACEBoard.Logger;
using TraceBoard.Core;
using Newtonsoft.Json;
using TraceBoard.Internationality;

namespace TraceBoard.Models.ClassModel.Utility
{
    public class OnlineUtil : ClassroomAccessBase
    {
        private static OnlineUtil _instance;
        /// <summary>
        /// The static constructor creates the single instance before Instance is first read, and
        /// the CLR runs it once, so every caller shares the same object.
        /// </summary>
        static OnlineUtil()
        {
            _instance = new OnlineUtil();
        }
        public static OnlineUtil Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Reads WorkingDir/classdata/class.xml. A missing file and an unparsable file each raise
        /// their own localized error before any class file is processed.
        /// </summary>
        public override void InitClassData()
        {
            string classXmlPath = Path.Combine(_welneZoInfo.WorkingDir, "classdata", "class.xml");
            if (!File.Exists(classXmlPath))
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_052"));
            }

            XElement root = null;
            try
            {
                root = XElement.Load(classXmlPath);
            }
            catch (Exception ex)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_003"), ex);
            }

            // Only direct children named "file" are used. If there are none, the loop does nothing
            // but completion is still fired.
            var fileItems = root.Elements("file");

            foreach (XElement fileEle in fileItems)
            {
                // Each file element is turned into a ClassFileData bound to this instance and the
                // working directory, then accepted immediately, in document order.
                ClassFileData.Create(this,fileEle, _welneZoInfo.WorkingDir).Accept();
            }

            // Fired only after every file element has been accepted. Any exception thrown above
            // skips this call.
            FireClassDataProcessCompleted(null);
        }

        public override Sid GetSid(string rosver, string rpubver, string rchannel)
        {
            var sid = ClassroomFacade.Instance.Cloud.GetSid(rosver, rpubver, rchannel);

            // The cloud's sid object is returned with its pconfig and pservice overwritten by the
            // locally licensed module and service values, cast to long.
            sid.pconfig = (long)TraceBoard.Models.License.LicenseData.Instance.GetData(License.LicenseDataType.Module);
            sid.pservice = (long)TraceBoard.Models.License.LicenseData.Instance.GetData(License.LicenseDataType.Service);
            return sid;
        }

        /// <summary>
        /// Chooses between two paths. If the first student query finds no row, the cloud service
        /// authenticates the student. Otherwise the name and password are checked against rows
        /// stored locally.
        /// </summary>
        public override User StudentLogOn(long connectionId, string ip, string sid, string name, string password, string pver)
        {
            using (var dataContext = new DataContext())
            {
                var user = dataContext.Users.Where(u => u.UserType == (int)UserType.Student && u.piinum.Length >= 0 && u.ppwdmd5.Length >= 0).FirstOrDefault();
                if (user == null)
                {
                    // isNew becomes true only when no local row has the user id the cloud
                    // returned. It decides below whether a row is inserted or updated.
                    bool isNew = false;
                    var cloudUserInfo = ClassroomFacade.Instance.Cloud.LogOn(sid, name, password);
                    user = dataContext.Users.Where(u => u.UserId == cloudUserInfo.puserid).FirstOrDefault();
                    if (user != null)
                    {
                        // Rejects the log-on when the row is still online under a different
                        // non-empty sid. An offline row, or one with an empty sid, is taken over.
                        if (!string.IsNullOrEmpty(user.Sid) && user.Sid != sid && user.IsOnline)
                        {
                            Logger.Instance.Debug("OnlineUtil::StudentLogOn user loginname={0}, db sid={1}, request sid={2}", user.LoginName, user.Sid, sid);
                            throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_008"));
                        }
                    }
                    else
                    {
                        isNew = true;
                    }

                    // The class check runs before any write. A student from another class is
                    // therefore rejected without touching the database or the cache.
                    if (Global.Current.ClassId != cloudUserInfo.pclassid)
                    {
                        Logger.Instance.Debug("Current ClassId:{0}, student ClassId:{1}, student name:{2}", (Global.Current.ClassId ?? "<nul>"), cloudUserInfo.pclassid, cloudUserInfo.prealname);

                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_010"));
                    }
                    if (isNew)
                    {
                        var userId = cloudUserInfo.puserid;
                        user = new User
                        {
                            IpAddress = ip,
                            ConnectionId = connectionId,
                            LessionId=_welneZoInfo.LessionId,
                            UserId = userId,
                            Sid = sid,
                            Gender = 1,
                            UserType = 0,
                            LoginName = name,
                            UserName = cloudUserInfo.prealname,
                            IsOnline = true,
                            LastActiveTime = DateTime.Now.Ticks
                        };
                        dataContext.Users.Add(user);
                        dataContext.SaveChanges();

                        // The cached copy is added only when no cached user already has this
                        // UserId, so repeated log-ons never create duplicate cache entries.
                        if (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).Count() <= 0)
                        {
                            ClassroomFacade.Instance.ClassRoom.UserCached.Add(user);
                        }

                    }
                    else
                    {
                        user.Sid = sid;
                        user.UserId = cloudUserInfo.puserid;
                        // The previous ConnectionId is saved into OrignalConnectionId before it is
                        // overwritten with the new connection id a few lines below. Reversing the
                        // order would lose the old value.
                        user.OrignalConnectionId = user.ConnectionId;
                        user.IpAddress = ip;
                        user.LoginName = name;
                        user.UserName = cloudUserInfo.prealname;
                        user.IsOnline = true;
                        user.LastActiveTime = DateTime.Now.Ticks;
                        user.ConnectionId = connectionId;
                        // Marking the entry Modified makes SaveChanges write every property of the
                        // row, not only the ones changed above.
                        dataContext.Entry(user).State = System.Data.Entity.EntityState.Modified;
                        dataContext.SaveChanges();

                        // Updates the cached object in place when one exists, so other holders of
                        // that reference see the new sid, connection and online flag. Otherwise
                        // the tracked entity itself is cached.
                        var cachedUser = (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).FirstOrDefault());
                        if (cachedUser != null)
                        {
                            cachedUser.Sid = user.Sid;
                            cachedUser.UserId = user.UserId;
                            cachedUser.UserName = user.UserName;
                            cachedUser.LastActiveTime = user.LastActiveTime;
                            cachedUser.ConnectionId = user.ConnectionId;
                            cachedUser.IsOnline = true;
                        }
                        else
                        {
                            ClassroomFacade.Instance.ClassRoom.UserCached.Add(user);
                        }
                    }
                    return user;
                }
                else
                {
                    // This account lookup, by login name and then by piinum, only separates an
                    // unknown name (message_010) from a wrong password (message_066). The password
                    // is checked in the next step.
                    var account = dataContext.Users.Where(u => u.LoginName == name).FirstOrDefault();
                    if (account == null)
                    {
                        account = dataContext.Users.Where(u => u.piinum == name).FirstOrDefault();
                    }
                    if (account == null)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_010"));
                    }

                    // Four matches are tried in order: the MD5 of the password against login name,
                    // then against piinum, then the raw password against piinum, then against
                    // login name. The first row found wins.
                    string pwdmd5 = Common.ConvertToMd5(password);
                    user = dataContext.Users.Where(u => u.LoginName == name && u.ppwdmd5 == pwdmd5).FirstOrDefault();
                    if (user == null)
                    {
                        user = dataContext.Users.Where(u => u.piinum == name && u.ppwdmd5 == pwdmd5).FirstOrDefault();
                    }
                    if (user == null)
                    {
                        user = dataContext.Users.Where(u => u.piinum == name && u.ppwdmd5 == password).FirstOrDefault();
                    }
                    if (user == null)
                    {
                        user = dataContext.Users.Where(u => u.LoginName == name  && u.ppwdmd5 == password).FirstOrDefault();
                    }
                    if (user != null)
                    {
                        // The same sid-conflict rule as the cloud path applies. Unlike that path,
                        // UserName and UserId are left as stored.
                        if (!string.IsNullOrEmpty(user.Sid) && user.Sid != sid && user.IsOnline)
                        {
                            Logger.Instance.Debug("OnlineUtil::StudentLogOn user loginname={0}, db sid={1}, request sid={2}", user.LoginName, user.Sid, sid);
                            throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_008"));
                        }
                        user.Sid = sid;
                        user.OrignalConnectionId = user.ConnectionId;
                        user.IpAddress = ip;
                        user.LoginName = name;
                        user.IsOnline = true;
                        user.LastActiveTime = DateTime.Now.Ticks;
                        user.ConnectionId = connectionId;
                        dataContext.Entry(user).State = System.Data.Entity.EntityState.Modified;
                        dataContext.SaveChanges();


                        var cachedUser = (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).FirstOrDefault());
                        if (cachedUser != null)
                        {
                            cachedUser.Sid = user.Sid;
                            cachedUser.UserId = user.UserId;
                            cachedUser.UserName = user.UserName;
                            cachedUser.LastActiveTime = user.LastActiveTime;
                            cachedUser.ConnectionId = user.ConnectionId;
                            cachedUser.IsOnline = true;
                        }
                        else
                        {

                            ClassroomFacade.Instance.ClassRoom.UserCached.Add(user);
                        }
                    }
                    else
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_066"));
                    }

                    return user;
                }
            }
        }
        /// <summary>
        /// Only the teacher row keyed by TeacherId is ever used. The name must be blank or equal
        /// Global.Current.IiNum, and the password is not checked here.
        /// </summary>
        public override UserInfo TeacherLogOn(long connectionId, string ip, string sid, string name, string pwd)
        {
            using (var dataContext = new DataContext())
            {
                if (!string.IsNullOrWhiteSpace(name) && name != Global.Current.IiNum)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_010"));
                }
                var user = dataContext.Users.Find(_welneZoInfo.TeacherId);
                if (user != null)
                {
                    // Unlike the student check, an empty stored sid is not exempt. Any online
                    // teacher row with a sid different from the request is rejected with
                    // message_040.
                    if (user.Sid != sid && user.IsOnline)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_040"));
                    }
                    user.Sid = sid;
                    user.IpAddress = ip;
                    user.IsOnline = true;
                    user.LastActiveTime = DateTime.Now.Ticks;

                    user.OrignalConnectionId = user.ConnectionId;
                    user.ConnectionId = connectionId;
                    dataContext.Entry(user).State = System.Data.Entity.EntityState.Modified;
                    // Only an existing cached copy is refreshed here. If the teacher is not
                    // cached, this branch adds nothing to the cache.
                    var cachedUser = (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).FirstOrDefault());
                    if (cachedUser != null)
                    {
                        cachedUser.Sid = user.Sid;
                        cachedUser.UserId = user.UserId;
                        cachedUser.UserName = user.UserName;
                        cachedUser.LastActiveTime = user.LastActiveTime;
                        cachedUser.ConnectionId = user.ConnectionId;
                        cachedUser.IsOnline = true;
                    }
                }
                else
                {
                    // A missing teacher row is created with UserType 1 and empty names. It is
                    // added to the cache before SaveChanges runs below.
                    user = dataContext.Users.Add(new User()
                    {
                        UserId=_welneZoInfo.TeacherId,
                        IpAddress = ip,
                        ConnectionId = connectionId,
                        Sid = sid,
                        IsOnline = true,
                        LastActiveTime = DateTime.Now.Ticks,
                        UserType = 1,
                        LoginName = "",
                        UserName = "",
                        LessionId=_welneZoInfo.LessionId
                    });

                    if (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == user.UserId).Count() <= 0)
                    {
                        ClassroomFacade.Instance.ClassRoom.UserCached.Add(user);
                    }
                }

                // A single save covers both the update and the insert branch. A failure here
                // leaves the cache already changed above.
                dataContext.SaveChanges();

                // The result is built from the saved row. UserType is cast directly to the enum,
                // so 1 maps to whichever UserType member has that value.
                var cloudUserInfo = new UserInfo()
                {
                    plgnname = user.LoginName,
                    prealname = user.UserName,
                    puserid = user.UserId,
                    ptech = (UserType)user.UserType
                };

                return cloudUserInfo;
            }
        }
    }
}
