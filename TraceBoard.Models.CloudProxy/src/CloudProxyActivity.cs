/*
 * Sends classroom data to the cloud service, either as immediate requests or through queues.
 * Queries go straight through CloudProxyUtility.Instance.QueryData and return the parsed result to
 * the caller. Uploads, status changes, praise and evaluations go through Queue. Queue writes them
 * into the current lesson's MessagePool while a lesson is open, between MessagePoolInit and
 * EndClassWriteLessionInfo, and otherwise hands them to the CachedConsumer. ProcessCloudData runs
 * a long-lived loop: each time executingSync is set, it drains Config.Instance.LessionDataDir and
 * starts one MessagePool per lesson on a shared scheduler. Progress from the consumer and from
 * those pools is re-raised through OnProgressUpdating.
 */
namespace TraceBoard.Models.CloudProxy
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using TraceBoard.Models.Activities;
    using TraceBoard.Models.CloudProxy.Cache;
    using TraceBoard.Models.CloudProxy.Enums;
    using TraceBoard.Models.CloudProxy.Objects;
    using TRACEBoard.Logger;
    using ClassStudents = TraceBoard.Models.Objects.Cloud.ClassStudents;
    using FileUploadStatusObject = TraceBoard.Models.Objects.FileUploadStatusObject;
    using FileUploadStatusReturnObject = TraceBoard.Models.Objects.FileUploadStatusReturnObject;
    using GuidanceHomeworkAnwseringStates = TraceBoard.Models.Objects.Cloud.GuidanceHomeworkAnwseringStates;
    using HomeworkAnwseringStates = TraceBoard.Models.Objects.Cloud.HomeworkAnwseringStates;
    using IFileResponse = TraceBoard.Models.Objects.Cloud.IFileResponse;
    using LessionStatusType = TraceBoard.Models.Enums.LessionStatusType;
    using Sid = TraceBoard.Models.Objects.Sid;
    using UserInfo = TraceBoard.Models.Objects.UserInfo;

    /// <summary>
    /// 课堂服务的云端活动（activities 中的 cloudactivity）；上传程序 TraceCloudProxy 用它上传课堂数据。
    /// 上课期间（MessagePoolInit 之后）要上传的数据写入课堂目录的消息池，下课时写入课堂信息，由上传程序上传；
    /// 其余时候交给上传缓存在后台上传。
    /// </summary>
    public class CloudProxyActivity : ICloudProxyActivity
    {
        /// <summary>
        /// Fallback target of Queue when no lesson pool is open. It is built with
        /// RequestData.SERVER_PORT and the shared fileWatcher, and its progress events are
        /// forwarded.
        /// </summary>
        Cache.CachedConsumer pcConsumer;
        /// <summary>
        /// Created before pcConsumer because the consumer's constructor takes it.
        /// </summary>
        Helper.FileCacheWatcher fileWatcher;
        /// <summary>
        /// Raised with this activity as sender for progress reported by pcConsumer and by every
        /// pool started in ProcessCloudData.
        /// </summary>
        public event System.EventHandler<EventProgressDataArg> OnProgressUpdating;

        /// <summary>
        /// 当前课堂的消息池
        /// </summary>
        private MessagePool messagePool;

        /// <summary>
        /// 上传程序中有课堂加入待上传队列时置位，唤醒工作线程
        /// </summary>
        public ManualResetEventSlim executingSync = new ManualResetEventSlim(false);

        public IServiceHost Host { get; set; }

        /// <summary>
        /// Builds the watcher, then the consumer that uses it, then subscribes to the consumer's
        /// progress so background uploads report through this activity's event.
        /// </summary>
        public CloudProxyActivity()
        {
            this.fileWatcher = new Helper.FileCacheWatcher(20);
            this.pcConsumer = new Cache.CachedConsumer(RequestData.SERVER_PORT, fileWatcher);
            pcConsumer.OnProgressUpdating += CacheConsumer_OnProgressUpdating;
        }

        /// <summary>
        /// Passes e through unchanged and replaces the sender with this activity, so subscribers
        /// see one source whichever consumer or pool reported.
        /// </summary>
        private void CacheConsumer_OnProgressUpdating(object sender, EventProgressDataArg e)
        {
            if (this.OnProgressUpdating != null)
                this.OnProgressUpdating(this, e);
        }

        /// <summary>
        /// No rsid is set, because this request is what obtains the session id; the client OS
        /// version, publish version and channel travel as parameters.
        /// </summary>
        public Sid GetSid(string rosver, string rpubver, string rchannel)
        {
            var requestData = new CloudRequestData<SidParam>()
            {
                rkey = RequestData.KEY,
                rpid = CloudRequestCommandType.GetSid,
            };
            requestData.rparams = new SidParam()
            {
                rosver = rosver,
                rpubver = rpubver,
                rchannel = rchannel
            };
            return CloudProxyUtility.Instance.QueryData<Sid>(requestData);
        }

        /// <summary>
        /// The caller's status object is sent as rparams as-is, and the server's answer is returned
        /// without checks.
        /// </summary>
        public FileUploadStatusReturnObject CheckFileUploadStatus(string rsid, FileUploadStatusObject fileUploadStatus)
        {
            var requestData = new CloudRequestData<FileUploadStatusObject>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.FileUploadStatus
            };
            requestData.rparams = fileUploadStatus;
            return CloudProxyUtility.Instance.QueryData<FileUploadStatusReturnObject>(requestData);
        }

        /// <summary>
        /// Only builds and queues the request. The upload happens later from the lesson pool or the
        /// consumer, so a return from this method does not mean the file has reached the server.
        /// </summary>
        public void UploadNote(string rsid, string lessionId, string studentId, string fileName, string filePath, CloudUploadMethod method = CloudUploadMethod.CreateNew)
        {
            var fileUploadRequest = new LessonNoteUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadNote;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.FileName = fileName;
            Queue("UploadNote", CachedMessageType.FileUpload, fileUploadRequest);
        }

        /// <summary>
        /// Same path as UploadNote, but the request carries the package id instead of a file name.
        /// </summary>
        public void UploadActivityResult(string rsid, string lessionId, string studentId, string packageId, string filePath, CloudUploadMethod method = CloudUploadMethod.CreateNew)
        {
            var fileUploadRequest = new StudentActivityResultUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadActivityResult;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.PackageId = packageId;
            Queue("UploadActivityResult", CachedMessageType.FileUpload, fileUploadRequest);
        }

        /// <summary>
        /// The probe type travels with the request, so group and self probe results share one
        /// command and are told apart on the server.
        /// </summary>
        public void UploadProbeResult(ProbeType probeType, string rsid, string lessionId, string studentId, string packageId, string filePath, CloudUploadMethod method)
        {
            var fileUploadRequest = new StudentProbeResultUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadProbeResult;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.ProbeType = probeType;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.PackageId = packageId;
            Queue("UploadProbeResult", CachedMessageType.FileUpload, fileUploadRequest);
        }

        /// <summary>
        /// Synchronous query; the class id is the only parameter.
        /// </summary>
        public ClassStudents GetClassStudents(string rsid, string classId)
        {
            var requestData = new CloudRequestData<ClassParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.ClassStudents
            };
            requestData.rparams = new ClassParam()
            {
                rclassid = classId
            };
            return CloudProxyUtility.Instance.QueryData<ClassStudents>(requestData);
        }

        /// <summary>
        /// Queries the class-group result, whose parray lists resource URLs, and fetches each URL
        /// with the shared user agent. Only the last response survives: with two entries, the
        /// second URL's body is returned. An empty parray returns string.Empty.
        /// </summary>
        public string GetClassGroup(string rsid, string rcourseid, string rclassid,string puuid)
        {
            var requestData = new CloudRequestData<ClassGroupParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.TeacherGetClassGroupInfo
            };
            requestData.rparams = new ClassGroupParam()
            {
                rcourseid = rcourseid,
                rclassid = rclassid,
                ruuid = puuid
            };
            var res = string.Empty;
            var returnobject = CloudProxyUtility.Instance.QueryData<ClassGroupReturn>(requestData);
            foreach(var t in returnobject.parray)
            {
                var invoker = new CloudInvoker(t.presurl, RequestData.USERAGENT);
                res = invoker.GetResponse();
            }
            return res;
        }

        /// <summary>
        /// Asks for one student's answer details for an assignment (paid) in a lesson and returns
        /// the parsed answer object directly.
        /// </summary>
        public Models.Objects.NewExamAnswerFormat.StudentExamintionAnswerNew GetPreHomeworkResultDetail(string rsid, string rlessonId, string paid, string studentId)
        {
            var requestData = new CloudRequestData<HomeworkAnsweringParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.StudentHomeworkAnsweringDetails
            };
            requestData.rparams = new HomeworkAnsweringParam()
            {
                raid = paid,
                rlessonid = rlessonId,
                rstuid = studentId
            };
            return CloudProxyUtility.Instance.QueryData<Models.Objects.NewExamAnswerFormat.StudentExamintionAnswerNew>(requestData);
        }

        public HomeworkAnwseringStates GetPreviousHomeworkResult(string rsid, string userId, string classId,string courseId, string lessionId)
        {
            var serverRequest = new CloudRequestData()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.GetCloudServer
            };
            var url = CloudProxyUtility.Instance.QueryData<UrlResult>(serverRequest).presult;
            var answeringRequest = new CloudRequestData<HomeworkParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.StudentHomeworkAnswering
            };
            answeringRequest.rparams = new HomeworkParam()
            {
                rclassid = classId,
                rcourseid = courseId,
                rlessonid = lessionId,
                range = 1//0：获取所有作答记录（如果有多次作答，则获取最新一次）  1：获取最新一次作答记录
            };
            var res = CloudProxyUtility.Instance.QueryData<HomeworkAnwseringStates>(answeringRequest);
            // A blank paid means the lesson was never published, so it throws. Otherwise a null or
            // empty parray means nobody answered, and that throws too. A returned result therefore
            // always has a non-blank paid and at least one entry.
            if (string.IsNullOrWhiteSpace(res.paid))
            {
                throw new CloudProxyException("Lession has no publish record.");
            }
            else
            {
                if (res.parray == null || res.parray.Count == 0)
                {
                    throw new CloudProxyException("Lession has no response.");
                }
            }

            return res;
        }

        public GuidanceHomeworkAnwseringStates GetPreviousGuidanceResult(string rsid, string userId, string classId,string courseid, string lessionId)
        {
            var requestData = new CloudRequestData<HomeworkParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.StudentGuidanceHomework
            };
            requestData.rparams = new HomeworkParam()
            {
                rclassid = classId,
                rcourseid = courseid,
                rlessonid = lessionId,
                range = 1//0：获取所有测验记录（如果有多次摇摆，则获取全部）  1：获取最后一条摇摆记录
            };
            // Unlike the homework query there is no paid check; only an empty or null parray is
            // rejected with CloudProxyException.
            var res = CloudProxyUtility.Instance.QueryData<GuidanceHomeworkAnwseringStates>(requestData);
            if (res.parray == null || res.parray.Count == 0)
            {
                throw new CloudProxyException("Lession has no response.");
            }
            return res;
        }

        /// <summary>
        /// Queued like the other uploads; the package id identifies which exam the answer file
        /// belongs to.
        /// </summary>
        public void UploadExaminationAnswer(string rsid, string lessionId, string studentId, string packageId, string filePath, CloudUploadMethod method = CloudUploadMethod.CreateNew)
        {
            var fileUploadRequest = new ExaminationUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadExaminationAnswer;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.PackageId = packageId;
            Queue("UploadExaminationAnswer", CachedMessageType.FileUpload, fileUploadRequest);
        }

        /// <summary>
        /// Queued as a JSON update rather than sent, so during a lesson the status change travels
        /// in that lesson's pool.
        /// </summary>
        public void SetLessionStatus(string rsid, string lessionId, LessionStatusType status)
        {
            var requestData = new CloudRequestData<LessionStatusParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.SetClassStatus
            };
            requestData.rparams = new LessionStatusParam()
            {
                rlessonid = lessionId,
                rstatus = status
            };
            Queue("SetLessionStatus", CachedMessageType.JsonUpdate, requestData);
        }

        public Models.Enums.LessonCloudStatusType GetLessionStatus(string rsid, string lessonId)
        {
            var requestData = new CloudRequestData<GetLessionStatusParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.TeacherGetLessonStatus
            };
            requestData.rparams = new GetLessionStatusParam()
            {
                rlessonid = lessonId
            };
            var returnData = CloudProxyUtility.Instance.QueryData<LessonStatusReturn>(requestData);
            // The numeric status from the server is cast straight to the enum; a C# enum cast
            // accepts values the enum does not define, so callers may get an unnamed value.
            return (Models.Enums.LessonCloudStatusType)returnData.status;
        }

        /// <summary>
        /// Unlike praise and evaluation, a grade is sent immediately with UpdateData instead of
        /// queued. gradeUtcTimeTicks goes out as rcreatetime.
        /// </summary>
        public void GradeStudent(string rsid, string rlessionid, string studentid, string studentname, int rcent, long gradeUtcTimeTicks)
        {
            var requestData = new CloudRequestData<StudentGradeParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.GradeStudent
            };
            requestData.rparams = new StudentGradeParam()
            {
                rlessonid = rlessionid,
                rcent = rcent,
                rstuid = studentid,
                rstuname = studentname,
                rcreatetime = gradeUtcTimeTicks
            };
            // Every failure is only logged, so callers never see an exception and cannot tell
            // whether the grade arrived. Cloud errors and other errors are logged with different
            // tag arguments.
            try
            {
                CloudProxyUtility.Instance.UpdateData(requestData);
            }
            catch (CloudProxyException cpex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(cpex.Message + cpex.Source + cpex.StackTrace, "GradeStudent", "");
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "GradeStudent", "刷新");
            }
        }

        /// <summary>
        /// rcount is sent as the frequency field (rfreq).
        /// </summary>
        public void PraiseStudent(string rsid, string lessionId, string studentId, string studentName, int rcent, int rcount)
        {
            var requestData = new CloudRequestData<PrisingParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.PrisingStudent
            };
            requestData.rparams = new PrisingParam()
            {
                rlessonid = lessionId,
                rstuid = studentId,
                rstuname = studentName,
                rcent = rcent,
                rfreq = rcount
            };
            Queue("PraiseStudent", CachedMessageType.JsonUpdate, requestData);
        }

        /// <summary>
        /// Queued JSON update carrying the lesson id and score for the teacher grade command.
        /// </summary>
        public void EvaluateLession(string rsid, string rlessionid, int rcent)
        {
            var requestData = new CloudRequestData<TeacherGradeParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.GradeTeacher
            };
            requestData.rparams = new TeacherGradeParam()
            {
                rlessonid = rlessionid,
                rcent = rcent,
            };
            Queue("EvaluateLession", CachedMessageType.JsonUpdate, requestData);
        }

        /// <summary>
        /// Two round trips: first asks the server for the download base URL, then builds the file
        /// URL from it. Example: base U, resource type value 3, id abc gives
        /// U?resPTU=3&amp;resFUUID=abc. The id is inserted unencoded. The response is disposed as
        /// soon as callback returns, so callback must finish using it inside the call.
        /// </summary>
        public void DownloadCloudResource(string rsid, Models.Enums.CloudResourceType cloudResourceType, string resourceId, Action<IFileResponse> callback)
        {
            var requestData = new CloudRequestData()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.GetCloudServer
            };
            var url = CloudProxyUtility.Instance.QueryData<UrlResult>(requestData).presult;
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
                callback(res);
        }

        /// <summary>
        /// For callers that already have the full URL; the response is disposed once callback
        /// returns.
        /// </summary>
        public void DownloadCloudResource(string url, Action<IFileResponse> callback)
        {
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(url))
                callback(res);
        }

        /// <summary>
        /// Only builds the URL in the same resPTU/resFUUID format; nothing is downloaded.
        /// </summary>
        string downloadFileFromCloud(string url, CloudResourceType cloudResourceType, string resourceId)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            return fullUrl;
        }

        /// <summary>
        /// Downloads from the built URL and saves the raw file to savedFilePath before the response
        /// is disposed.
        /// </summary>
        void downloadFileFromCloudAndSave(string url, CloudResourceType cloudResourceType, string resourceId, string savedFilePath)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
                res.SaveFileAs(savedFilePath);
        }

        /// <summary>
        /// Saves the response as JSON and returns the same path it was given.
        /// </summary>
        string downlaodFileFromCloudAsText(string url, CloudResourceType cloudResourceType, string resourceId, string savedFilePath)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
            {
                res.SaveJsonAs(savedFilePath);
                return savedFilePath;
            }
        }

        /// <summary>
        /// Only the source type goes into the URL; the saved JSON path is returned unchanged.
        /// </summary>
        string downloadFileFromCloudAsText(string url, CloudResourceType sourceCloudResourceType, CloudResourceType targetCloudResourceType, string resourceId, string savedFilePath)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)sourceCloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
            {
                res.SaveJsonAs(savedFilePath);
                return savedFilePath;
            }
        }

        /// <summary>
        /// Takes a complete URL, saves the response as JSON at savedFilePath and returns that path.
        /// </summary>
        public string DownloadJsonResourceFromUrl(string url, string savedFilePath)
        {
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(url))
            {
                res.SaveJsonAs(savedFilePath);
                return savedFilePath;
            }
        }

        /// <summary>
        /// 上课期间写入当前课堂的消息池，否则交给上传缓存
        /// </summary>
        private void Queue(string name, CachedMessageType messageType, object data)
        {
            // The field is read once into a local, so the null check and the write use the same
            // pool even if EndClassWriteLessionInfo clears the field at the same moment. Once it
            // is cleared, later messages go to the consumer. The name reaches only the pool; the
            // consumer gets just the type and data.
            var pool = this.messagePool;
            if (pool != null)
                pool.PutObject(name, messageType, data);
            else
                this.pcConsumer.Enqueue(messageType, data);
        }

        /// <summary>
        /// 上课开始：在数据根目录下为本节课建立课堂目录（D-时间）和它的消息池
        /// </summary>
        public void MessagePoolInit()
        {
            // The directory name is D- plus a 17-digit local timestamp down to milliseconds, so
            // two calls in the same millisecond would get the same directory.
            string lessionDir = Path.Combine(Config.Instance.CachRootDir, "D-" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            // The lesson id is still unknown here; it is handed to the pool at the end through its
            // EndClassWriteLessionInfo.
            var pool = new MessagePool(lessionDir, null, 10, TaskScheduler.Default);
            // Both directories are created before the pool is published in the field, so Queue
            // never writes into a pool whose directories are missing.
            Directory.CreateDirectory(pool.CachFileDir);
            Directory.CreateDirectory(pool.CachCompleteDir);
            // A second MessagePoolInit replaces the field, and the earlier pool is dropped without
            // its lesson info being written.
            this.messagePool = pool;
        }

        /// <summary>
        /// 下课：写入课堂信息（W- 标记），上传程序据此上传本节课的数据；之后的数据交给上传缓存
        /// </summary>
        public void EndClassWriteLessionInfo(string rsid, string lessionId, LessionStatusType status, string coursename, string pointname, long startTime, long endTime, int stuCount, string lessionCode)
        {
            // Interlocked.Exchange takes and clears the pool in one step, so only one caller
            // closes it. A repeated call, or a call with no lesson open, finds null and does
            // nothing. Only lessionId, coursename and pointname reach the pool.
            var pool = Interlocked.Exchange(ref this.messagePool, null);
            if (pool != null)
                pool.EndClassWriteLessionInfo(lessionId, coursename, pointname);
        }

        public void UploadNote(string rsid, string lessionId, string studentId, string fileName, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short count,
            Models.Enums.CloudUploadMethod method = Models.Enums.CloudUploadMethod.CreateNew)
        {
            // The scores, times and count are dropped. The method is cast by numeric value from
            // Models.Enums.CloudUploadMethod, so both enums must keep the same numbers.
            UploadNote(rsid, lessionId, studentId, fileName, filePath, (CloudUploadMethod)method);
        }

        public void UploadActivityResult(string rsid, string lessionId, string studentId, string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short count,
            Models.Enums.CloudUploadMethod method = Models.Enums.CloudUploadMethod.CreateNew)
        {
            // Extra scoring and timing arguments are dropped; the upload method is converted by
            // numeric value as in UploadNote.
            UploadActivityResult(rsid, lessionId, studentId, packageId, filePath, (CloudUploadMethod)method);
        }

        public void UploadGroupProbeResult(string rsid, string lessionId, string studentId, string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short probeCount,
            Models.Enums.CloudUploadMethod method = Models.Enums.CloudUploadMethod.CreateNew)
        {
            // Group probes map to ProbeType.Common; the scores, times and probeCount are not sent.
            UploadProbeResult(ProbeType.Common, rsid, lessionId, studentId, packageId, filePath, (CloudUploadMethod)method);
        }

        public void UploadSelfProbeResult(string rsid, string lessionId, string studentId, string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short probeCount,
            Models.Enums.CloudUploadMethod method = Models.Enums.CloudUploadMethod.CreateNew)
        {
            // Self probes map to ProbeType.Self, with the extra arguments dropped.
            UploadProbeResult(ProbeType.Self, rsid, lessionId, studentId, packageId, filePath, (CloudUploadMethod)method);
        }

        public void UploadProbeResult(Models.Enums.ProbeType probeType, string rsid, string lessionId, string studentId, string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short probeCount,
            Models.Enums.CloudUploadMethod method = Models.Enums.CloudUploadMethod.CreateNew)
        {
            // The probe type is cast by numeric value between the two ProbeType enums, which must
            // therefore match.
            UploadProbeResult((ProbeType)probeType, rsid, lessionId, studentId, packageId, filePath, (CloudUploadMethod)method);
        }

        public void UploadExaminationAnswer(string rsid, string lessionId, string studentId, string packageId, int selfScore,
            int teacherScore, string filePath, long teacherSendTime, long studentSubmitTime, short count,
            Models.Enums.CloudUploadMethod method = Models.Enums.CloudUploadMethod.CreateNew)
        {
            // Forwards to the queued exam upload, dropping scores, times and count.
            UploadExaminationAnswer(rsid, lessionId, studentId, packageId, filePath, (CloudUploadMethod)method);
        }

        /// <summary>
        /// 设置课堂状态；课堂完成时同时写入课堂信息，交给上传程序
        /// </summary>
        public void SetLessionStatus(string rsid, string lessionId, LessionStatusType status, string coursename, string pointname, long startTime, long endTime, int stuCount, string lessionCode)
        {
            // The status is queued first so that, for a completed lesson, the status message lands
            // in the pool before EndClassWriteLessionInfo closes it and is uploaded with that
            // lesson.
            SetLessionStatus(rsid, lessionId, status);
            if (status == LessionStatusType.Completed)
                EndClassWriteLessionInfo(rsid, lessionId, status, coursename, pointname, startTime, endTime, stuCount, lessionCode);
        }

        public void PraiseStudent(string rsid, string lessionId, string studentId, string studentName, int rcent, int rcount, int flowernum, int bricknum, int interactnum)
        {
            // The flower, brick and interaction counts are not sent; only score and count go out.
            PraiseStudent(rsid, lessionId, studentId, studentName, rcent, rcount);
        }

        /// <summary>
        /// 学生在学习中心登录
        /// </summary>
        public UserInfo LogOn(string sid, string name, string password)
        {
            // The caller's sid is sent as the session id, with the name and password as
            // parameters, and the user info is returned from the query.
            var requestData = new CloudRequestData<UserLogParam>()
            {
                rkey = RequestData.KEY,
                rsid = sid,
                rpid = CloudRequestCommandType.UserLogOn
            };
            requestData.rparams = new UserLogParam()
            {
                rname = name,
                rpwd = password
            };
            return CloudProxyUtility.Instance.QueryData<UserInfo>(requestData);
        }

        public bool IsCloudAvailable()
        {
            // Delegates entirely to the shared CloudProxyUtility instance.
            return CloudProxyUtility.Instance.IsCloudAvaliable();
        }

        /// <summary>
        /// 当前课堂消息池中某一状态的消息
        /// </summary>
        public IEnumerable<Models.Objects.Cloud.ICachedMessage> GetCloudCachedMessages(Models.Objects.Cloud.MessageStatus status)
        {
            // Returns an empty sequence when no lesson is open; queued consumer messages are never
            // included.
            var pool = this.messagePool;
            if (pool == null)
                return Enumerable.Empty<Models.Objects.Cloud.ICachedMessage>();
            return pool.GetMessages(status);
        }

        public void ClearErrors()
        {
            // Does nothing when no lesson is open.
            var pool = this.messagePool;
            if (pool != null)
                pool.ClearError();
        }

        // 以下数据学习中心没有接收的接口（云端请求中没有它们），只记入日志
        public void SubmitTimelyQuestionData(string rsid, string studentId, string studentName, string rlessonId, Models.Objects.Cloud.UserTimelyQuestionDataFreq freq)
        {
            // Only a log line is written; nothing is queued or sent.
            Logger.Instance.Info("CloudProxyActivity::SubmitTimelyQuestionData lesson={0} student={1}: no cloud request for it", rlessonId, studentId);
        }

        public void SendPackageStatus(string rsid, Models.Enums.CloudResourceType2 rtype, string lessonId, string packageId, bool isSent, long sentUtcTime)
        {
            // Logged only; the sent flag and time are not stored anywhere.
            Logger.Instance.Info("CloudProxyActivity::SendPackageStatus lesson={0} package={1} sent={2}: no cloud request for it", lessonId, packageId, isSent);
        }

        public void UploadStudentTimelyQuestionRecord(string rsid, string rlessonid, string rquestionid, string rstuid, string rstuname,
            string ranswertype, double rrestime, string rhavesucess, string score, string isactive)
        {
            // Logged only, with lesson, question and student ids.
            Logger.Instance.Info("CloudProxyActivity::UploadStudentTimelyQuestionRecord lesson={0} question={1} student={2}: no cloud request for it", rlessonid, rquestionid, rstuid);
        }

        public void UploadTeacherTimelyQuestionRecord(string rsid, string rlessonid, Models.Objects.Cloud.UserTimelyQuestionDataFreq rfreq,
            string rcourseid, long rstucount, long rstarttime, long rendtime)
        {
            // Logged only, with the lesson id.
            Logger.Instance.Info("CloudProxyActivity::UploadTeacherTimelyQuestionRecord lesson={0}: no cloud request for it", rlessonid);
        }

        /// <summary>
        /// 上传程序的工作线程：为每个待上传课堂（Config.LessionDataDir）启动一个消息池
        /// </summary>
        public void ProcessCloudData()
        {
            Task.Factory.StartNew(() =>
            {
                // One scheduler is created per loop and shared by every pool it starts, so at most
                // five tasks run at once across all lessons.
                var scheduler = new LimitedConcurrencyLevelTaskScheduler(5);
                while (true)
                {
                    // Reset runs before the queue is drained, so a Set that arrives during
                    // draining is kept and triggers another pass instead of being lost.
                    executingSync.Wait();
                    executingSync.Reset();
                    LessionData lession;
                    // Each dequeued lesson gets its own pool, built from the lesson's directory
                    // and id. The pool is not kept after Start; its progress still reaches
                    // subscribers through the forwarded event.
                    while (Config.Instance.LessionDataDir.TryDequeue(out lession))
                    {
                        var pool = new MessagePool(lession.LessionDir, lession.LessionID, 10, scheduler);
                        pool.OnProgressUpdating += CacheConsumer_OnProgressUpdating;
                        pool.Start();
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
