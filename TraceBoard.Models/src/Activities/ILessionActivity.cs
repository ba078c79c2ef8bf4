/*
 * Host-bound contract for running a lesson: beginning, resuming and ending class in several ways,
 * serving examination, homework, probe and timely-test content, and storing or uploading student
 * answers, files, scores and photos. Content members return typed answer objects or local paths
 * and url strings keyed by student, package, task or examination id. Timely-test members form a
 * write side (SaveTimelyQuestionUser, SaveTimelyScore, SaveTimelyQuestionHaveSuccess,
 * IncreaseTimelyQuestionData) and a read side (GetTimelyQuestionRecord,
 * CheckTimelyQuestionUserIsCommit, GetLeaderboardData). Lesson status values are set and read as
 * typed values through a generic pair keyed by LessonStatusValues.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects.NewExamFormat;

namespace TraceBoard.Models.Activities
{
    public interface ILessionActivity : IHost
    {
        
        #region 2.0新增方法
        /// <summary>
        /// Answers yes or no for one student and examination id pair.
        /// </summary>
        bool CheckResultIsCommit(string studentid, string examid);

        /// <summary>
        /// The score travels as a string, so callers format the number before passing it.
        /// </summary>
        void SaveTimelyScore(string userid,string timelyQuestionID, string score);

        void SaveTimelyQuestionHaveSuccess(string userid, string timelyQuestionID);

        bool CheckActivityDataLength(string activityid);

        /// <summary>
        /// Returns the class mode as a bare int, not an enum.
        /// </summary>
        int GetClassMode();
        /// <summary>
        /// BeginReviewClass and ScancocodeBeginClass are further ways to begin a class, by lesson
        /// code or by an iinum string.
        /// </summary>
        void BeginReviewClass(string lessionCode);
        void ScancocodeBeginClass(string iinum);
        /// <summary>
        /// Unlike most members here, this one takes rsid and lessonId explicitly.
        /// </summary>
        LessionStatusType GetLessonStatus(string rsid, string lessonId);
        /// <summary>
        /// The status is a free string rather than an enum, so callers and the implementation must
        /// agree on its values.
        /// </summary>
        void SetPackageSentState(string packageId, string status);
        /// <summary>
        /// HasUnCompletedPackage and SetSentPackageAsCompleted take no id, so both act on whatever
        /// package state the implementation already holds.
        /// </summary>
        bool HasUnCompletedPackage();
        void SetSentPackageAsCompleted();
        /// <summary>
        /// Nothing in the signatures ties the T used to read a value to the T stored under the same
        /// LessonStatusValues key, so callers must use the same type for both; the setter reports
        /// success as bool.
        /// </summary>
        bool SetCurrentLessonStatusValue<T>(LessonStatusValues statusValueType, T val);
        T GetCurrentLessonStatusValue<T>(LessonStatusValues statusValueType);
        #endregion
        
        #region 内容

        /// <summary>
        /// Content is fetched by test id; GetPreHomeworkContent below takes no id and returns the
        /// same type.
        /// </summary>
        StudentExamintionContentNew GetExamintionContent(string rtestid);
        StudentExamintionContentNew GetPreHomeworkContent();

        /// <summary>
        /// Returns one student's answer to the pre-homework in the same answer type that
        /// UploadExaminationAnswer takes.
        /// </summary>
        StudentExamintionAnswerNew GetPreHomeworkStudentAnswer(string studentId);
        string GetExamintionUrl(string rtestid);
        string GetOriAnuuid(string testid);
        SelfProbe GetSelfProbe(string probeId, int npage);
        GroupProbe GetLessionGroupProbe(string probeId);
        /// <summary>
        /// Besides the answer object it takes a flag for whether the exam is closed, the send time
        /// as ticks and a newid string.
        /// </summary>
        void UploadExaminationAnswer(StudentExamintionAnswerNew answer
            , bool isExamClosed, long sendTimeTicks, string newid);
        /// <summary>
        /// These three reads return one student's examination answer in different forms: the whole
        /// object, an image path, or one question's answer as a string.
        /// </summary>
        StudentExamintionAnswerNew GetExaminationAnswer(string studentId, string examinationId);
        string GetExaminationAnswerImagePath(string studentId, string examinationId);
        string GetExaminationQuestionAnswer(string studentId, string examinationId, string questionId);
        /// <summary>
        /// The ProbeType argument selects which kind of probe the url is returned for.
        /// </summary>
        string GetProbeFileUrl(string probeId,string studentid, ProbeType probeType);
        string GetHomeworkUrl();
        /// <summary>
        /// Here rusetime is a string, while the send time is a long.
        /// </summary>
        void UploadStudentProbeFile(string rstudentid,string rusetime, string rfiletype, ProbeType probeType,
            string packageId, string filepath, long sendtime);

        /// <summary>
        /// The file type and path are passed as separate strings for one student's subjective
        /// answer.
        /// </summary>
        void UploadTimelyTestSubjectAnswer(string rsudentid, string rfiletype,string   rfilepath);
        #endregion
        string GetLessionID();
        /// <summary>
        /// The point is an int with no range fixed in the signature.
        /// </summary>
        void PraiseStudent(string studentid, int point);
        /// <summary>
        /// WelneZoBeginClass and PPTBeginClass share one signature: rsid, a long connection id, an
        /// IP string and a WelneZoClassInfo.
        /// </summary>
        void WelneZoBeginClass(string rsid, long connectionId, string ip,WelneZoClassInfo welneZoInfo);
        void PPTBeginClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo);
        /// <summary>
        /// ResumeClass and EndClass take no arguments, so they act on the lesson already held by
        /// the implementation.
        /// </summary>
        void ResumeClass();
        void EndClass();

        /// <summary>
        /// Each of these four returns a string for one student id: a homework entry, urls, or a
        /// timely-test file name.
        /// </summary>
        string GetStudentGuidanceHomework(string studentId);
        string GetStudentHomeworkUrl(string studentId);
        string GetStudentGuidanceUrl(string studentId);
        string GetTimelyTestSubjectFileName(string studentId);

        string GetGuidanceUrl();

        /// <summary>
        /// 请确保锦囊是执行了系统文件删除
        /// 异常 IOException/Exception
        /// </summary>
        IEnumerable<Resource> GetResources(string userId, string packageId);


        /// <summary>
        /// Takes an array, so a whole set of groups is passed in one call.
        /// </summary>
        void AddStudentGroups(StudentGroup[] students);
        ClassAcitivityInfo GetAcitivityInfo(string activityid);
        TaskInfo GetCopyTaskInfo(string taskid);
        /// <summary>
        /// Saves an array of ShaikeSaveData under one rshaikeid.
        /// </summary>
        void SaveTeachSunCourse(string rshaikeid, ShaikeSaveData[] rshaikedata);
        /// <param name="packageType">锦囊类型</param>
        /// <param name="fileType">文件类型</param>
        /// <param name="status">状态</param>
        /// <param name="ractivityname">锦囊名称</param>
        /// <param name="rfilepath">锦囊路径</param>
        ClassAcitivityInfo UploadClassActivityResource(string usrId, string packageId,
            string packageType, string fileType, int status, string ractivityname, string rfilepath);

        /// <summary>
        /// 学生作业数据囊体保存
        /// </summary>
        /// <param name="studentid">学生ID</param>
        /// <param name="filetype">文件类型</param>
        /// <param name="packageId">锦囊ID</param>
        /// <param name="filepath">文件路径</param>
        void UploadActivityResult(string studentid, string filetype, string packageId,string filepath, long sendTimeTicks);

        /// <summary>
        /// Takes a raw Stream where UploadActivityResult takes a file path; since the attribute has
        /// no error flag, a call only raises a build warning.
        /// </summary>
        [Obsolete("早期版本的提交练习,已经不用了，请使用最新方法UploadActivityResult")]
        void UploadExcerciseResult(string rstudentid, string rfiletype, Stream stream);

        /// <summary>
        /// 获取本节课的活动信息
        /// </summary>
        /// <param name="packId">锦囊ID</param>
        /// <param name="studentId">学生ID</param>
        /// <returns>活动信息,如果不存在为null</returns>
        string GetActivityResult(string packId, string studentId);

        string GetCurrentCoursewarePage();
        string GetExcerciseResult(string studentId);
        string GetLessonPath();


        string GetHomeworkResultImagePath(string studentId);

        /// <summary>
        /// Takes the same arguments as the next method; this one returns bool, and the next returns
        /// a path string.
        /// </summary>
        bool HasStudentResult(LessionPreviewType previewType, string packageId, string studentId);
        string HasStudentResultReturnPath(LessionPreviewType previewType, string packageId, string studentId);

        /// <summary>
        /// QuestionAnswerType selects which counter of the student's timely-question data is
        /// raised.
        /// </summary>
        void IncreaseTimelyQuestionData(string studentId, QuestionAnswerType questionType);


        /// <summary>
        /// Scores here are ints, while IClassRoomActivity.Evaluate takes a float.
        /// </summary>
        void SetScore(string rtaskId, string rfromId, string rtoId, int rpoint);
        string GetResultUrl(string rtaskId, string rstudentId);

        /// <summary>
        /// Returns the captured page as a ClassAcitivityInfo.
        /// </summary>
        ClassAcitivityInfo CaptureCurrentPage();

        /// <summary>
        /// Sends the primary screen index, two int type codes, a task id and an array of screen
        /// responses.
        /// </summary>
        void SendToPadScreenPreviewInfoSync(int pprimaryscreenindex, int ptype, int ptasktype, string ptaskid
            , ScreenInfoResponse[] pscreens);

        /// <summary>
        /// Callers that omit subType pass -1; the result comes back as a string.
        /// </summary>
        string SaveTimelyQuestionRecord(QuestionAnswerType recordType, string taskid, int subType = -1);

        /// <summary>
        /// 获取计时题结果
        /// </summary>
        /// <param name="taskid">计时题锦囊id</param>
        TimelyQuestionRecord GetTimelyQuestionRecord(string taskid);

        /// <summary>
        /// 是否允许多屏显示
        /// </summary>
        bool CheckSupportMultiScreen();

        /// <summary>
        /// The probe count is an int here, while the cloud probe uploads use a short.
        /// </summary>
        void SubmitProbeCount(string rstudentid,ProbeType rprobetype, string rtaskid, int rprobecount);
        /// <summary>
        /// 每次点击抢答，进入选人发布或方式选人时，都执行此方法，记录当前人数
        /// </summary>
        void SaveCurrentLessionOnlineUserCount();

        //获取当前计时题为主观题还是客观题
        int GetStudentTimelyTestType(string rpackid);

        /// <summary>
        /// Looks up a User by id on the lesson side, separate from IClassRoomActivity.GetStudent.
        /// </summary>
        User GetUser(string userId);

        /// <summary>
        /// 获取计时题结果路径
        /// </summary>
        string GetTimelyTestResultPath(string studentid, string taskid);

        //计时题是否为主观题
        bool TimelyTestIsSubject(string taskid);

        /// <summary>
        /// answer and path default to empty strings when omitted, so either one can be saved alone.
        /// </summary>
        void SaveTimelyQuestionUser(string userid, string timelyQuestionID, string answer = "", string path = "");
        //获取计时题类型（主观题还是客观题）
        int GetTestType(string taskid);

        /// <summary>
        /// Read side of SaveTimelyQuestionUser, answering whether a student has committed for a
        /// task.
        /// </summary>
        bool CheckTimelyQuestionUserIsCommit(string stuid, string taskid);

        /// <summary>
        /// Returns leaderboard data for one task id.
        /// </summary>
        LeaderboardData GetLeaderboardData(string rtaskid);

        //展示抢答前五条
        void ShowPriseRankList();

        //获取抢答前五条展示数据用于展示
        List<PriseRankListData> GetPriseRankList();

        //展示前五组
        void ShowGroupPriseRankList();

        //获取展示前五组数据
        List<GroupPriseRankListData> GetGroupPriseRankListData();

        //展示课后作业
        void ShowTaskToBoard(string rtaskid);

        //上传拍照数据
        void PhotoRecordUpload(string rstudentid, string rtaskid,string   rfilepath,int   rtype);

        //教师端展示拍照预览
        void PhotoRecordPreview(RStudentPhotoId[] rids, int isclear=0);

        //教师控制小锦囊
        void TeacherTaskPlay(string rtaskid, int rstate);

        //通过小组ID获取学生信息（不含其他类型学生和未登录学生）
        List<User> GetGroupStudents(string groupid);

        //获取组长分享结果本地路径
        string GetGroupShareResultPath(string path);

        //获取组长分享结果网络路径
        string GetShareResultListUrl(string rgroupid, string rtaskid);

        //获取课后作业列表
        List<TraceBoard.Models.Data.Package> GetCompleteTask();

        //教师端展示答题前限制10人
        void SaveTeacherAskQuestion(int rtype,string rstudentid, int rscore);

        /// <summary>
        /// rtype is an int code; TeacherRemoteControlPressDown below takes the same code plus an
        /// rstatus int.
        /// </summary>
        void TeacherRemoteControl(int rtype);

        /// <summary>
        /// 按下和松开按钮
        /// </summary>
        void TeacherRemoteControlPressDown(int rtype,int rstatus);
        /// <summary>
        /// 云端接受教师端结束联合备授课信令后，PC端上进程需要直接调用本方法通知进程服关闭Xna相关资源
        /// </summary>
        void CloseUniteWindow();
    }
}
