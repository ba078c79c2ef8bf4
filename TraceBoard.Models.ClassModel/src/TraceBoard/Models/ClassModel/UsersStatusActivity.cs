/*
 * Tracks whether classroom users are still connected, using last-activity tick counts kept on the
 * cached user list. When monitoring is enabled in config, the constructor starts two background
 * loops: one pings online pads and one detects users who have gone offline. Each loop blocks on
 * its own ManualResetEvent until StartUserStatusMonitor sets it, and pauses again after
 * StopUserStatusMonitor resets it. UpdateLastActiveTime refreshes a user's activity time and, on a
 * student's first activity, tells the teacher the student is online. Lock-screen and cut-screen
 * flags are stored per user in the database, so UserStatusRecover can resend them after a
 * reconnect and UserStatusReset can clear them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;
using TraceBoard.Models.ClassModel.Data;
using System.Data;
using System.Data.Entity;
using TRACEBoard.Logger;
using TraceBoard.Core;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel
{
    public class UsersStatusActivity : TraceBoard.Models.Activities.IUsersStatusActivity, IHost
    {
        private static readonly object _syncLock = new object();
        /// <summary>
        /// Gates the UserStatusMonitor loop. It is created unsignaled, so the loop blocks until
        /// StartUserStatusMonitor sets it; being manual-reset, it then stays open for every
        /// iteration until it is reset.
        /// </summary>
        private ManualResetEvent _userStatusMonitorLock = new ManualResetEvent(false);
        /// <summary>
        /// Gates the SendPingToPad loop in the same way as the event above.
        /// </summary>
        private ManualResetEvent _sendPingToPadLock = new ManualResetEvent(false);
        public UsersStatusActivity()
        {
            // The loops are started only if monitoring is enabled when the object is built; each
            // runs forever on a thread-pool thread, waiting on its event.
            if (ClassConfig.Instance.UserstatusMonitorEnabled)
            {
                Task.Factory.StartNew(() => UserStatusMonitor());
                Logger.Instance.Debug("UserStatusMonitor开启.");
                Task.Factory.StartNew(() => SendPingToPad());
                Logger.Instance.Debug("SendPingToPad开启.");
            }
        }
        public void UpdateLastActiveTime(string userid, long currConnectionid)
        {
            Logger.Instance.Debug("UsersStatusActivity::UpdateLastActiveTime(userid={0},currConnectionid={1})",userid,currConnectionid);
             // Ids not found in the cached user list are ignored, so activity from unknown users
             // changes nothing.
             User usr = ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == userid).FirstOrDefault();
             if (usr == null) return;
            // Local-time ticks are stored here; UserStatusMonitor turns them back with new
            // DateTime(ticks) and compares against DateTime.Now, so both sides must stay in local
            // time.
            usr.LastActiveTime = DateTime.Now.Ticks;
            //学生第一次登录
            if (!usr.IsOnline && usr.UserType==(int)UserType.Student)
            {
                Logger.Instance.Debug("UsersStatusActivity::UpdateLastActiveTime::StudentState(userid={0},currConnectionid={1})", userid, currConnectionid);
                // With no teacher connected, no message is sent, yet IsOnline is still set below,
                // so this student's online notice is not repeated on later activity until the
                // monitor marks the student offline.
                if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
                {
                    // Stays 0 when the class is not grouped, when the student has no group entry,
                    // or when the stored group id is not numeric.
                    int rgroupid = 0;

                    ///是否分组模式
                    using (DataContext db = new DataContext())
                    {
                        IDictionary<string, StudentGroup> stutogroup = db.GetLessonStudentGroup(Global.Instance.Current.LessionId);
                        //如果分组模式和存在学生的分组信息，则返回学生的所在组信息
                        if (stutogroup.Count > 0 && ClassroomFacade.Instance.ClassRoom.GroupState == (int)GroupState.Grouped  && stutogroup != null && stutogroup.ContainsKey(usr.UserId))//int rgroupid需要获得学生所在分组的信息
                        {
                            // TryParse leaves rgroupid at 0 for a non-numeric value instead of
                            // throwing.
                            int.TryParse(stutogroup[usr.UserId].rgroupid, out rgroupid);
                        }
                    }

                    // Sends a StudentState message to the teacher's connection, carrying the
                    // student's id, name, IP and group.
                    JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentState, new { userid = userid, name = usr.UserName, action = 1, ip =usr.IpAddress ,rgroupid = rgroupid });

                }
                // Marking the user online makes this branch run once per online period; the
                // monitor sets it back to false when the user times out.
                usr.IsOnline = true;//置状态为true
            }
            Logger.Instance.Debug("更新用户最后活动时间成功");
        }
        /// <summary>
        /// 发送Ping
        /// </summary>
        public void SendPingToPad()
        {
            // WaitOne without a timeout returns true, so the loop never ends; it only blocks while
            // the event is reset.
            while (_sendPingToPadLock.WaitOne())
            {
                try
                {
                    // Iterates the live cached list by index, with a try per user, so one failed
                    // send does not stop the pings to the rest.
                    var users = ClassroomFacade.Instance.ClassRoom.UserCached;
                    for (var i = 0; i < users.Count; i++)
                    {
                        try
                        {
                        if (users[i].IsOnline)
                        {
                            JApplication.Current.JServer.SendTo(users[i].ConnectionId,(int)ResponseCommandType.SendPingToPad,null);
                            Logger.Instance.Debug("UsersStatusActivity::SendPingToPad username={0},ip={1},connectionid={2}", users[i].UserName, users[i].IpAddress,users[i].ConnectionId);
                        }
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error("UsersStatusActivity::SendPingToPad error:{0}", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("UsersStatusActivity::SendPingToPad error:{0}", ex);
                }
                 // Sleeps for the configured number of seconds (for example 5 gives 5000 ms);
                 // UserStatusMonitor uses the same period.
                 Thread.Sleep(1000 * ClassConfig.Instance.SendPingPeriodicallySecond);
            }
        }

        /// <summary>
        /// 课堂开始之前不可发送ping包，发送后PAD端收到的就全是乱码吗，导致接受命令终止
        /// </summary>
        public void SendPingToPad(long connectionId)
        { 
                // In every other lesson state the ping is dropped without a message.
                if (Global.Instance.Current.LessionStatus == (int)LessionStatusType.InProcessing)
                {
                    Logger.Instance.Debug("UsersStatusActivity::SendPingToPad(connectionId={0})", connectionId);
                    JApplication.Current.JServer.SendTo(connectionId, (int)ResponseCommandType.SendPingToPad, null);
                }
           
        }


        /// <summary>
        /// 用户状态重置
        /// </summary>
        public void UserStatusReset(UserType type)
        {
            Logger.Instance.Debug("UsersStatusActivity::UserStatusReset");
            Logger.Instance.Debug("用户状态重置,清除用户的锁屏和切屏状态记录。");
            using (var db = new DataContext())
            {
                // Clears the flags for every stored user of the given type in one SaveChanges; the
                // in-memory user cache is not touched.
                var users = db.Users.Where(u => u.UserType == (int)type);
                foreach (var user in users)
                {
                    user.IsCutScreen = false;
                    user.IsLockScreen = false;
                }
                db.SaveChanges();
            }
        }

        /// <summary>
        /// 用户状态恢复
        /// </summary>
        public void UserStatusRecover(string userid)
        {
            Logger.Instance.Debug("UsersStatusActivity::UserStatusRecover(userid={0})", userid);
            // Runs in the background and returns at once; the caller is not blocked by the
            // two-second delay.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(2000);
                using (var db = new DataContext())
                {
                    var student = db.Users.Find(userid);
                    // Cut screen takes precedence: if both flags are set, only the cut screen is
                    // resent, using the stored CutScreenIndex.
                    if (student.IsCutScreen)
                    {
                        SendCutScreen(student, student.CutScreenIndex);
                        Logger.Instance.Debug("恢复用户切屏状态,userid={0}",userid);
                    }
                    else if (student.IsLockScreen)
                    {
                        SendLockScreen(student);
                        Logger.Instance.Debug("恢复用户锁屏状态,userid={0}",userid);
                    }
                }
            });
        }
        private void SendLockScreen(User student)
        {
            // Sends LockScreen to the student's connection, then persists the flag through the
            // facade's UserStatus.
            JApplication.Current.JServer.SendTo(student.ConnectionId, (int)ResponseCommandType.LockScreen, new
            {
                stuid = student.UserId
            });
            ClassroomFacade.Instance.UserStatus.UpdateLockScreenStatus(student.UserId, true);
            Logger.Instance.Debug("UsersStatusActivity::SendLockScreen(userid={0})", student.UserId);
        }
        private void SendCutScreen(User student, int rscreenindex)
        {
            // A student without a Sid cannot be shown on a screen; the thrown message is localized
            // and includes the user name.
            if (string.IsNullOrEmpty(student.Sid))
                throw new TraceBoard.Models.Exceptions.InvalidInputParameterException(string.Format(Internationality.ResourceCulture.Instance.GetString("controller_lession_message_007"), student.UserName));
            // Removes any student already mapped to this screen index before adding the new one,
            // so each index holds one student.
            if (ClassConfig.Instance.ScreenStudentDatas.HasScreenData(rscreenindex))
            {
                ClassConfig.Instance.ScreenStudentDatas.RemoveScreenData(rscreenindex);
            }
            
            ClassConfig.Instance.ScreenStudentDatas.Add(new ClassConfig.ScreenStudent { ScreenIndex = rscreenindex, StudentId = student.UserId });
            // Opens the screen-view preview page for this index with the student before telling
            // the pad to change screens.
            ClassroomFacade.Instance.Preview.GetPage(Activities.PreviewType.ScreenView, rscreenindex, true).Open(student);
            JApplication.Current.JServer.SendTo(student.ConnectionId, (int)ResponseCommandType.ChangeScreen, new
            {
                stuid = student.UserId
            });
            //更新数据库
            ClassroomFacade.Instance.UserStatus.UpdateCutScreenStatus(student.UserId, true,rscreenindex);
            Logger.Instance.Debug("UsersStatusActivity::SendCutScreen(userid={0})", student.UserId);
        }

        /// <summary>
        /// 启动用户状态监测
        /// </summary>
        public void StartUserStatusMonitor()
        {
            if (ClassConfig.Instance.UserstatusMonitorEnabled)
            {
                // If monitoring is disabled, the events are never set, and no loops exist anyway.
                this._sendPingToPadLock.Set();
                this._userStatusMonitorLock.Set();
            }
            Logger.Instance.Debug("开始用户状态监测");
        }
        /// <summary>
        /// 停止用户状态监测
        /// </summary>
        public void StopUserStatusMonitor()
        {
            if (ClassConfig.Instance.UserstatusMonitorEnabled)
            {
                // A reset takes effect at the next WaitOne, so an iteration already running
                // finishes, including its sleep.
                this._sendPingToPadLock.Reset();
                this._userStatusMonitorLock.Reset();
            }
            Logger.Instance.Debug("停止用户状态监测");
        }

        /// <summary>
        /// 用户状态监测
        /// </summary>
        private void UserStatusMonitor()
        {
            while (this._userStatusMonitorLock.WaitOne())
            {
                try
                {
                    var users = ClassroomFacade.Instance.ClassRoom.UserCached;
                    for (var i = 0; i < users.Count; i++)
                    {
                        try
                        {
                        // Skips users who were never active (0) and users already marked offline
                        // (-1).
                        if (users[i].LastActiveTime > 0)
                        {
                            var lastdt = new DateTime(users[i].LastActiveTime);
                            // Example: with OfflineDurationSecond at 30, a last activity 31 s ago
                            // counts as offline. Because the check runs once per ping period,
                            // detection can lag by up to that period.
                            if (DateTime.Now.Subtract(lastdt).TotalSeconds >=ClassConfig.Instance.OfflineDurationSecond)
                            {
                                Logger.Instance.Debug("UsersStatusActivity::UserStatusMonitor {0}PAD用户掉线username={1},ip={2}",users[i].UserId, users[i].UserName, users[i].IpAddress);
                                // The teacher is not logged out; only TeaherIsLogin is cleared.
                                // The teacher's LastActiveTime is kept, so this branch repeats on
                                // every pass until new activity arrives.
                                if (users[i].UserType != (int)UserType.Teacher)
                                {
                                    // Logs out by connection id, then sets -1 so later passes skip
                                    // the user, and sets IsOnline false so the next
                                    // UpdateLastActiveTime notifies the teacher again.
                                    ClassroomFacade.Instance.UserManagement.LogOut(users[i].ConnectionId);
                                    users[i].LastActiveTime = -1;
                                    users[i].IsOnline = false;
                                    Logger.Instance.Debug("UsersStatusActivity::UserStatusMonitor {0}PAD用户掉线,更新用户状态为离线",users[i].UserId);
                                }
                                else
                                {
                                    ClassConfig.Instance.TeaherIsLogin = false;
                                }
                            }
                        }
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error("UsersStatusActivity::UserStatusMonitor error:{0}", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("UsersStatusActivity::UserStatusMonitor error:{0}", ex);
                }

                Thread.Sleep(1000 * ClassConfig.Instance.SendPingPeriodicallySecond);
            }
        }
        /// <summary>
        /// 更新切屏状态
        /// </summary>
        public bool UpdateCutScreenStatus(string userid, bool isCutScreen,int rscreenindex)
        {
            Logger.Instance.Debug("UsersStatusActivity::UpdateCutScreenStatus(userid={0})", userid);
            using (var db = new DataContext())
            {
                // An unknown id returns false and writes nothing.
                var usr = db.Users.Find(userid);
                if (usr == null) return false;
                // Marking the whole entity as Modified makes SaveChanges write all of its columns,
                // not only the two set below.
                db.Entry(usr).State = EntityState.Modified;
                usr.IsCutScreen = isCutScreen;
                // The index is stored even when isCutScreen is false, so it keeps the last value
                // passed in.
                usr.CutScreenIndex = rscreenindex; 
                db.SaveChanges();
            }
            Logger.Instance.Debug("更新用户切屏状态成功userid={0}",userid);
          
            return true;
        }

        /// <summary>
        /// 更新锁屏状态
        /// </summary>
        public bool UpdateLockScreenStatus(string userid, bool isLockScreen)
        {
            Logger.Instance.Debug("UsersStatusActivity::UpdateLockScreenStatus(userid={0})", userid);
            using (var db = new DataContext())
            {
                // As above, an unknown id returns false without any write.
                var usr = db.Users.Find(userid);
                if (usr == null) return false;
                db.Entry(usr).State = EntityState.Modified;
                usr.IsLockScreen = isLockScreen;
                db.SaveChanges();
            }

            Logger.Instance.Debug("更新用户锁屏状态成功userid={0}",userid);
            return true;
        }


        public IServiceHost Host { get; set; }
    }
}
