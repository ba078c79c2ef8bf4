/*
 * Declares the contract for a classroom data source: teacher and student logon, session id lookup,
 * package and package config reading, and events raised as packages, students, groups and earlier
 * homework or guidance results download.
 */
using System;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.ClassModel
{
    public interface IClassroomAccess
    {
        event EventHandler<PackageEventArgs> PackageDownloaded;
        event EventHandler<PackageEventArgs> PackageDownloadError;
        event EventHandler<PreviousHomeworkContentEventArgs> PreviousHomeworkContentDownloaded;
        event EventHandler<PreviousHomeworkResultEventArgs> PreviousHomeworkResultDownloaded;
        event EventHandler<PreviousGuidanceResultEventArgs> PreviousGuidanceResultDownloaded;
        event EventHandler<StudentEventArgs> ClassStudentDownloaded;
        event EventHandler<ClassGroupEventArgs> ClassGroupDownloaded;
        /// <summary>
        /// Raised once class data processing finishes; implementers must keep the name exactly as
        /// spelled.
        /// </summary>
        event EventHandler ClassDataProcessComplated;
        void Init(object data);
        Objects.Sid GetSid(string rosver, string rpubver, string rchannel);
        string ReadPackageConfig(string rsid, string userId, string lessionId);
        /// <summary>
        /// Teacher logon returns Objects.UserInfo while student logon returns User, so callers
        /// handle two result types.
        /// </summary>
        Objects.UserInfo TeacherLogOn(long connectionId, string ip, string sid, string name, string pwd);
        User StudentLogOn(long connectionId, string ip, string sid, string name, string password, string pver);
        string ReadPackage(string packId, string packType);
        void InitClassData();
    } 
}
