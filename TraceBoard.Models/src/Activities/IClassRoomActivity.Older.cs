/*
 * Contract for the classroom side of a lesson. Start receives a Lession entity and Current exposes
 * a Lession as read-only. Around that, callers add or remove pages and packages, record teacher
 * and student addresses, and drive in-class actions such as pointing out students, uploads and
 * device feedback. The freezing, lock and broadcast states are read-only flags. Changes in
 * classroom state are announced through the events at the end, some plain and some carrying typed
 * arguments such as UserEventArgs or ScreenEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;
using System.ComponentModel.DataAnnotations.Schema;
using TraceBoard.Core;
using TraceBoard.Core.Interfaces;
using System.Data.Entity;


namespace TraceBoard.Models.Activities
{
    public interface IClassRoomActivity
    {
        /// <summary>
        /// A student-side translation map with both get and set. The interface puts no constraint
        /// on when it is assigned.
        /// </summary>
        TransalteMapForStudent MapImportForStudent
        {
            get;
            set;
        }
        /// <summary>
        /// A settable host form. IUserActivity declares the same IHostForm property.
        /// </summary>
        IHostForm Host { get; set; }
        /// <summary>
        /// Has no setter, so only the implementation can replace the lesson it returns.
        /// </summary>
        Lession Current { get; }
        /// <summary>
        /// start and active current lession
        /// </summary>
        /// <param name="data">lession info</param>
        void Start(Lession data);
        #region[add or remove pages from current lession]
        /// <summary>
        /// title is optional and defaults to null, so a page can be added by its int id alone.
        /// LessionPage.PageId is an int of the same kind.
        /// </summary>
        void AddPage(int pageId, string title = null);
        void RemovePage(int pageId);
        #endregion

        #region[add or remove packages from lession]
        /// <summary>
        /// Two overloads: one takes id, name and type as separate strings, the other a whole
        /// Package. packageType is a string, like Package.PackageType.
        /// </summary>
        void AddPackage(string packageId, string packageName, string packageType);
        void AddPackage(Package package);

        /// <summary>
        /// 清除课堂上的本地包数据
        /// </summary>
        /// <param name="packageId"></param>
        void RemovePackage(string packageId);
        #endregion

        #region[mark to receive homework/guidance from server]

        /// <summary>
        /// Each takes a plain error string. Lession holds ReceiveHomeworkErrorMessage and
        /// ReceiveGuidanceErrorMessage strings for the two kinds.
        /// </summary>
        void MarkReceivingHomeworkError(string error);
        void MarkReceivingGuidanceError(string error);
        #endregion

        #region [设置上下课广播消息的目标ip地址（上课地址和授课老师学生地址），告知Android设备（广播到网络中某一特定地址段里），  yjsimac为mac码]
        /// <summary>
        /// The teacher variant also carries connectionId, teacherName and yjssver. Both variants
        /// share requestId and yjsimac.
        /// </summary>
        void SetTeacherIP(string connectionId, string requestId, string teacherIp, string teacherName, string yjsimac, string yjssver);
        void SetStudentIP(string requestId, string studentIp, string yjsimac);
        #endregion

        bool IsFreezing { get; }//屏幕冻结
        bool IsLockScreening { get; } //屏幕锁定，禁止提问与答题
        bool IsBroadcasting { get; }//是否广播授课状态

        /// <summary>
        /// Read-only. RequestFilterModule reads it through ClassroomFacade.Instance.ClassRoom when
        /// a filtered request arrives.
        /// </summary>
        string TeacherAddress { get; }

        #region[in current lession we handle this activities]
        void PointOutStudent(User student);
        /// <summary>
        /// Takes a count, where PointOutStudent takes a specific User.
        /// </summary>
        void RandomPointOut(int pointNum);
        void AddNoteBook(string packageId, string title);
        /// <summary>
        /// Guidance and homework uploads share one parameter shape: sender, page number, id, name,
        /// an integer send type and a fileFrom string.
        /// </summary>
        void UploadGuidance(string senderId, int pageNum, string guidanceId, string guidanceName, int sendType,string fileFrom);
        void UploadHomework(string senderId, int pageNum, string homeworkId, string homeworkName, int sendType, string fileFrom);
        /// <summary>
        /// Timely question and timely test uploads also mirror each other, differing only in which
        /// activity id they take.
        /// </summary>
        void UploadTimelyQuestion(string sid, int pagenum, string eid, string pactivityname, string pactivityurl, string timelyquestionid);
        void UploadTimelyTest(string sid, int pagenum, string pactivityid, string pactivityname, string pactivityurl, string timelytestingid);
        /// <summary>
        /// Feedback arrives as thirty flat values, not an object. Many neighbouring parameters are
        /// ints, so arguments passed in the wrong order still compile.
        /// </summary>
        void UploadFeedback(int i, int deviceType, string trueMac, string numMac, string networkName, int netClics, int netUpStrom, int netUpPing, int netDownStrom, int netDownPing, int netState, int ysetDownTime, int ysetRecvTime, int ysetinstime, int userState, int musicFiles, int appState, int videoFiles1, int videoFiles2, int musicstate1, int musicstate2, int videoState1, int videoState2, int wbState, string fjsj, int netStrom, int submitToClick, string returnJson, string netId, int suclick);
        void SetStudnetList();
        #endregion

        #region[get semi auto lession]
        /// <summary>
        /// timeQuery is a free string. The two lookups below take strings of the same kind as
        /// Lession.LessionId and Lession.Code.
        /// </summary>
        IEnumerable<Lession> GetExistingLessions(string timeQuery);
        Lession GetLessionById(string lessionId);
        Lession GetLessionByCode(string lessionCode);        
        
        #endregion

        /// <summary>
        /// Fire Event (the StudentList is shown)
        /// </summary>
        void FireStudentListOpen();

        /// <summary>
        /// Fire Event (the StudentList disapeared)
        /// </summary>
        void FireStudentListDisapear();

        /// <summary>
        /// Notify WelneZo to enable
        /// </summary>
        void NotifyWelneZoToEnable();

        #region [Event handlers]
        /// <summary>
        /// Plain EventHandler events carry no data. The typed ones carry a user, score, screen,
        /// homework, hand-up, quick-answer or switch payload, and UserEventArgs fixes its User at
        /// construction.
        /// </summary>
        event EventHandler Started;
        event EventHandler PageAdded;
        event EventHandler Ended;
        event EventHandler FreezeScreen;
        event EventHandler UnFreezeScreen;
        event EventHandler<UserEventArgs> UserBeed;
        event EventHandler<UserEventArgs> UserPointOut;
        event EventHandler<ScoreEventArgs> UserScored;
        event EventHandler UserPraised;
        event EventHandler<ScreenEventArgs> UserScreenMoved;
        event EventHandler Broadcast;
        event EventHandler UnBroadcast;
        event EventHandler RevokeBroadcastRequested;
        event EventHandler<UserEventArgs> UserCutScreened;
        event EventHandler<UserEventArgs> UserLockScreened;
        event EventHandler<UserEventArgs> UserUnScreened;
        event EventHandler ExitGuidance;
        event EventHandler Submit;
        event EventHandler<ExtentHomeworkEventArgs> ExtentHomework;
        event EventHandler<ExtentHomeworkEventArgs> ExtentGuidance;
        event EventHandler<ExtentHomeworkEventArgs> WelneZoUploadedHomework;
        event EventHandler<ExtentHomeworkEventArgs> WelneZoUploadedGuidance;
        event EventHandler<HandUpEventArgs> HandUp;
        event EventHandler<QuickAnswerEventArgs> QuickAnswer;
        event EventHandler<SwitchEventArgs> Switch;
        event EventHandler NotifyStudentOper;
        event EventHandler StudentDataListShow;
        event EventHandler StudentDataListShield;
        event EventHandler UndoLastOperate;
        event EventHandler EnableError;
        event EventHandler EnableException;
        event EventHandler EnableDeviceLocked;
        event EventHandler UIEenableOpened;

        #endregion
    }
}
