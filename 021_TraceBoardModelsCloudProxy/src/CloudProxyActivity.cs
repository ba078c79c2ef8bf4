namespace TraceBoard.Models.CloudProxy
{
    using System;
    using TraceBoard.Models.CloudProxy.Cache;
    using TraceBoard.Models.CloudProxy.Enums;
    using TraceBoard.Models.CloudProxy.Objects;
    using ClassStudents = TraceBoard.Models.Objects.Cloud.ClassStudents;
    using TRACEBoard.Logger;

    public class CloudProxyActivity
    {
        Cache.CachedConsumer pcConsumer;
        Helper.FileCacheWatcher fileWatcher;
        public event System.EventHandler<EventProgressDataArg> OnProgressUpdating;

        public CloudProxyActivity()
        {
            this.fileWatcher = new Helper.FileCacheWatcher(20);
            this.pcConsumer = new Cache.CachedConsumer(RequestData.SERVER_PORT, fileWatcher);
            pcConsumer.OnProgressUpdating += CacheConsumer_OnProgressUpdating;
        }

        private void CacheConsumer_OnProgressUpdating(object sender, EventProgressDataArg e)
        {
            if (this.OnProgressUpdating != null)
                this.OnProgressUpdating(this, e);
        }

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

        public void UploadNote(string rsid, string lessionId, string studentId, string fileName, string filePath, CloudUploadMethod method = CloudUploadMethod.CreateNew)
        {
            var fileUploadRequest = new LessonNoteUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadNote;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.FileName = fileName;
            this.pcConsumer.Enqueue(CachedMessageType.FileUpload, fileUploadRequest);
        }

        public void UploadActivityResult(string rsid, string lessionId, string studentId, string packageId, string filePath, CloudUploadMethod method = CloudUploadMethod.CreateNew)
        {
            var fileUploadRequest = new StudentActivityResultUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadActivityResult;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.PackageId = packageId;
            this.pcConsumer.Enqueue(CachedMessageType.FileUpload, fileUploadRequest);
        }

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
            this.pcConsumer.Enqueue(CachedMessageType.FileUpload, fileUploadRequest);
        }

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

        public StudentExamintionAnswer GetPreHomeworkResultDetail(string rsid, string rlessonId, string paid, string studentId)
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
            return CloudProxyUtility.Instance.QueryData<StudentExamintionAnswer>(requestData);
        }

        public HomeworkAnwseringStates GetPreviousHomeworkResult(string rsid, string userId, string classId,string courseId, string lessionId)
        {
            var requestData1 = new CloudRequestData()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.GetCloudServer
            };
            var url = CloudProxyUtility.Instance.QueryData<UrlResult>(requestData1).presult;
            var reuqestData2 = new CloudRequestData<HomeworkParam>()
            {
                rkey = RequestData.KEY,
                rsid = rsid,
                rpid = CloudRequestCommandType.StudentHomeworkAnswering
            };
            reuqestData2.rparams = new HomeworkParam()
            {
                rclassid = classId,
                rcourseid = courseId,
                rlessonid = lessionId,
                range = 1//0：获取所有作答记录（如果有多次作答，则获取最新一次）  1：获取最新一次作答记录
            };
            var res = CloudProxyUtility.Instance.QueryData<HomeworkAnwseringStates>(reuqestData2);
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
            var res = CloudProxyUtility.Instance.QueryData<GuidanceHomeworkAnwseringStates>(requestData);
            if (res.parray == null || res.parray.Count == 0)
            {
                throw new CloudProxyException("Lession has no response.");
            }
            return res;
        }

        public void UploadExaminationAnswer(string rsid, string lessionId, string studentId, string packageId, string filePath, CloudUploadMethod method = CloudUploadMethod.CreateNew)
        {
            var fileUploadRequest = new ExaminationUploadRequest(filePath);
            fileUploadRequest.Command = (int)CloudRequestCommandType.StudentUploadExaminationAnswer;
            fileUploadRequest.SessionId = rsid;
            fileUploadRequest.UploadMethod = method;
            fileUploadRequest.LessionId = lessionId;
            fileUploadRequest.SID = studentId;
            fileUploadRequest.PackageId = packageId;
            this.pcConsumer.Enqueue(CachedMessageType.FileUpload, fileUploadRequest);
        }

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
            this.pcConsumer.Enqueue(CachedMessageType.JsonUpdate, requestData);
        }

        public LessionStatusType GetLessionStatus(string rsid, string lessonId)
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
            return returnData.status;
        }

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
            this.pcConsumer.Enqueue(CachedMessageType.JsonUpdate, requestData);
        }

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
            this.pcConsumer.Enqueue(CachedMessageType.JsonUpdate, requestData);
        }

        public void DownloadCloudResource(string rsid, CloudResourceType cloudResourceType, string resourceId, Action<IFileResponse> callback)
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

        public void DownloadCloudResource(string url, Action<IFileResponse> callback)
        {
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(url))
                callback(res);
        }

        string downloadFileFromCloud(string url, CloudResourceType cloudResourceType, string resourceId)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            return fullUrl;
        }

        void downloadFileFromCloudAndSave(string url, CloudResourceType cloudResourceType, string resourceId, string savedFilePath)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
                res.SaveFileAs(savedFilePath);
        }

        string downlaodFileFromCloudAsText(string url, CloudResourceType cloudResourceType, string resourceId, string savedFilePath)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)cloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
            {
                res.SaveJsonAs(savedFilePath);
                return savedFilePath;
            }
        }

        string downloadFileFromCloudAsText(string url, CloudResourceType sourceCloudResourceType, CloudResourceType targetCloudResourceType, string resourceId, string savedFilePath)
        {
            var fullUrl = string.Format("{0}?resPTU={1}&resFUUID={2}", url, (int)sourceCloudResourceType, resourceId);
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(fullUrl))
            {
                res.SaveJsonAs(savedFilePath);
                return savedFilePath;
            }
        }

        public string DownloadJsonResourceFromUrl(string url, string savedFilePath)
        {
            using (var res = CloudProxyUtility.Instance.CreateFileResponse(url))
            {
                res.SaveJsonAs(savedFilePath);
                return savedFilePath;
            }
        }
    }
}
