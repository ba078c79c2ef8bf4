/*
 * Declares the user session contract for a host. It covers offline and online logon for teachers
 * and students, each keyed by connection id with client IP and a sid string. It also covers
 * vote-student registration and lookup, kicking, logout, resuming a connection, and user and group
 * queries. The OnLogOn and OnLogOut events let subscribers react to session changes.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Plugins;

namespace TraceBoard.Models.Activities
{
    public interface IUserActivity : IHost
    {
        event EventHandler<UserEventArgs> OnLogOn;

        event EventHandler<UserEventArgs> OnLogOut;

        Sid GetSid(long connectionId, string rosver, string rpubver, string rchannel);

        Sid WelneZoGetSid(long connectionId, string rosver, string rpubver, string rchannel);

        OfflineTeacherResponseInfo OfflineTeacherLogOn(long connectionId, string ip, string sid);

        OfflineStudentResponseInfo OfflineStudentLogOn(long connectionId, string ip, string sid, string rname, string pver);

        void VoteStudentLogOn(string rstuid, string rname);

        List<User> GetVoteStudents();

        User GetUserByVoteid(string voteid);

        OnlineTeacherResponseInfo OnlineTeacherLogOn(long connectionId, string ip, string sid, string name, string pwd);

        OnlineStudentResponseInfo OnlineStudentLogOn(long connectionId, string ip, string sid, string rname, string password, string pver);

        void KickStudent(string studentId);

        /// <summary>
        /// There are two LogOut overloads, one taking the long connection id and one the string
        /// user id, so a caller can end a session with whichever key it holds.
        /// </summary>
        void LogOut(long connectionId);

        void LogOut(string userId);

        void UserOnlineStatusSend(long connectionID);

        ResumeConnectionStatus ResumeConnection(long connectionId, string rsid, string ruserid, string ip);

        User GetUser(string userId);

        int GetGroupID(string userid);

        List<User> GetAllStudents();

        bool UpdateStuInfo(string stuid, string voteid);
    }
}
