/*
 * Host-bound contract for the cloud service: downloading resources with progress events, uploading
 * notes, activity and probe results and examination answers, writing lesson status, grades and
 * praise, and reading class rosters, groups and earlier homework results. Most methods take an
 * rsid string as their first argument, so a caller keeps one and passes it to each call. The
 * upload methods share one shape: self and teacher scores, a file path, send and submit times as
 * longs, a short count and a CloudUploadMethod that defaults to CreateNew. IsCloudAvailable,
 * GetCloudCachedMessages and ClearErrors let a caller check the cloud and look at cached messages
 * by status.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.Cloud;

namespace TraceBoard.Models.Activities
{
    public interface ICloudProxyActivity : IHost
    {
        /// <summary>
        /// IHost supplies Host, an IServiceHost that implements ISynchronizeInvoke, so a UI handler
        /// can marshal through Host.Invoke if the event is raised off the UI thread.
        /// </summary>
        event EventHandler<EventProgressDataArg> OnProgressUpdating;
        /// <summary>
        /// The result arrives through the callback as an IFileResponse rather than as a return
        /// value, so the method can return before the file is ready.
        /// </summary>
        void DownloadCloudResource(string rsid, CloudResourceType cloudResourceType, string resourceId, Action<IFileResponse> callback);
        /// <summary>
        /// Overload that takes a direct url, with no rsid or resource type.
        /// </summary>
        void DownloadCloudResource(string url, Action<IFileResponse> callback);
        /// <summary>
        /// Takes rosver, rpubver and rchannel strings and returns a Sid object.
        /// </summary>
        Sid GetSid(string rosver, string rpubver, string rchannel);
        /// <summary>
        /// The query and its answer are distinct types: a FileUploadStatusObject goes in, and a
        /// FileUploadStatusReturnObject comes back.
        /// </summary>
        FileUploadStatusReturnObject CheckFileUploadStatus(string rsid, FileUploadStatusObject fileUploadStatus);
        void MessagePoolInit();
        /// <summary>
        /// Takes exactly the same parameters as SetLessionStatus below: lesson, status, names, long
        /// start and end times, student count and lesson code.
        /// </summary>
        void EndClassWriteLessionInfo(string rsid, string lessionId, LessionStatusType status, string coursename, string pointname, long startTime, long endTime, int stuCount, string lessionCode);
        /// <summary>
        /// Callers that omit the last argument get CloudUploadMethod.CreateNew; the count is a
        /// short, not an int.
        /// </summary>
        void UploadNote(string rsid, string lessionId, string studentId, string fileName, int selfScore, 
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short count,
            CloudUploadMethod method = CloudUploadMethod.CreateNew);

        /// <summary>
        /// Same argument shape as UploadNote, but keyed by packageId where UploadNote takes a
        /// fileName.
        /// </summary>
        void UploadActivityResult(string rsid,string lessionId,string studentId,string packageId, int selfScore,
            int teacherScore,string filePath,long teacherSendTime,long studentSubmitTime,short count,CloudUploadMethod method = CloudUploadMethod.CreateNew);
        /// <summary>
        /// The group and self probe uploads share one signature, with the count named probeCount.
        /// </summary>
        void UploadGroupProbeResult(string rsid,string lessionId,string studentId,string packageId, int selfScore,
            int teacherScore,string filePath,long teacherSendTime,long studentSubmitTime,short probeCount, CloudUploadMethod method = CloudUploadMethod.CreateNew);
        void UploadSelfProbeResult(string rsid,string lessionId,string studentId,string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short probeCount,CloudUploadMethod method = CloudUploadMethod.CreateNew);
        /// <summary>
        /// Adds a ProbeType first argument to the same probe upload signature, with rsid moved to
        /// second place.
        /// </summary>
        void UploadProbeResult(ProbeType probeType,string rsid,string lessionId,string studentId,string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short probeCount,CloudUploadMethod method = CloudUploadMethod.CreateNew);

        /// <summary>
        /// Returns the roster for one class id as a ClassStudents object.
        /// </summary>
        ClassStudents GetClassStudents(string rsid, string classId);

        /// <summary>
        /// Returns group data as a raw string rather than a typed object, so callers parse it
        /// themselves.
        /// </summary>
        string GetClassGroup(string rsid, string rcourseid, string rclassid, string puuid);

        /// <summary>
        /// The return type is written with its NewExamAnswerFormat namespace because that namespace
        /// has no using in this file.
        /// </summary>
        Objects.NewExamAnswerFormat.StudentExamintionAnswerNew GetPreHomeworkResultDetail(string rsid,string rlessonId,string paid,string studentId);
        
        #region 作业辅导

        /// <summary>
        /// Reads earlier homework states by user, class, course and lesson; the guidance variant
        /// below takes the same keys.
        /// </summary>
        HomeworkAnwseringStates GetPreviousHomeworkResult(string rsid, string userId, string classId, string courseId, string lessionId);

        GuidanceHomeworkAnwseringStates GetPreviousGuidanceResult(string rsid, string userId, string classId, string courseid, string lessionId);

        #endregion

        void UploadExaminationAnswer(string rsid,string lessionId,string studentId,string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short count,CloudUploadMethod method = CloudUploadMethod.CreateNew);
        void SetLessionStatus(string rsid, string lessionId, LessionStatusType status, string coursename, string pointname, long startTime, long endTime, int stuCount, string lessionCode);
        /// <summary>
        /// Returns LessonCloudStatusType, a different enum from the LessionStatusType that
        /// SetLessionStatus writes, so a value read back is not the type that was written.
        /// </summary>
        LessonCloudStatusType GetLessionStatus(string rsid,string lessonId);
        /// <summary>
        /// The grade time is given as UTC ticks in a long.
        /// </summary>
        void GradeStudent(string rsid, string rlessionid, string studentid, string studentname, int rcent, long gradeUtcTimeTicks);
        /// <summary>
        /// Flower, brick and interaction counts travel as separate ints alongside the score and
        /// count.
        /// </summary>
        void PraiseStudent(string rsid, string lessionId, string studentId, string studentName, int rcent, int rcount, int flowernum, int bricknum, int interactnum);
        void EvaluateLession(string rsid, string rlessionid, int rcent);


        /// <summary>
        /// 此方法不允许访问云接口
        /// </summary>
        UserInfo LogOn(string sid, string name, string password);

        /// <summary>
        /// The LogOn comment above says LogOn does not use the cloud interface, so it does not
        /// depend on what this returns.
        /// </summary>
        bool IsCloudAvailable();

        /// <summary>
        /// Returns an IEnumerable filtered by MessageStatus; if it is lazy, each enumeration may
        /// read the cache again, so copy it if the result is reused.
        /// </summary>
        IEnumerable<ICachedMessage> GetCloudCachedMessages(MessageStatus status);
        void ClearErrors();

        /// <summary>
        /// Sends one per-user frequency object together with the student's id and name for a
        /// lesson.
        /// </summary>
        void SubmitTimelyQuestionData(string rsid,string studentId,string studentName, string rlessonId, UserTimelyQuestionDataFreq freq);

        /*
        进入/退出 课 是几个状态 （准备上课    上课中   准备下课   下课）
        开启/关闭 锦囊 是几个状态 （开启   关闭）
        这个接口用来交换 上下课锦囊 是开启还是关闭这个状态 
        sentUtcTime: 资源发送时间
        isSent:是否是发送
         */
        void SendPackageStatus(string rsid,CloudResourceType2 rtype, string lessonId, string packageId, bool isSent, long sentUtcTime);

        /// <summary>
        /// 上传计时题学生答题信息
        /// </summary>
        /// <param name="ranswertype">内容类型1 客观题, 2、主观题图片类型 3、主观题文字</param>
        /// <param name="rhavesucess">答对标志（客观题适用）</param>
        /// <param name="score">得分</param>
        /// <param name="isactive">是否有效 false 无效，true 有效</param>
        void UploadStudentTimelyQuestionRecord(string rsid,string rlessonid,string rquestionid,string rstuid, string rstuname,
            string ranswertype,double rrestime,string rhavesucess,string score,string isactive);


        /// <summary>
        /// 上传计时题题目统计信息（老师端）
        /// </summary>
        void UploadTeacherTimelyQuestionRecord(string rsid,string rlessonid,
            UserTimelyQuestionDataFreq rfreq,string rcourseid,long rstucount,
           long rstarttime,long rendtime);

    }
}
