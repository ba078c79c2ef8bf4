using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TraceBoard.Core;
using TraceBoard.Internationality;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.License;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.Objects.NewExamFormat;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 课堂活动接口中由 Global 完成的部分，以及课程包结果、计时题记录、评分等
    /// </summary>
    public partial class LessionActivity
    {
        public IServiceHost Host { get; set; }

        #region 上下课

        public void WelneZoBeginClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo)
        {
            Global.Instance.WelneZoBeginClass(rsid, connectionId, ip, welneZoInfo);
        }

        public void PPTBeginClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo)
        {
            Global.Instance.PPTBeginClass(rsid, connectionId, ip, welneZoInfo);
        }

        /// <summary>
        /// 扫码上课：打开选课窗口
        /// </summary>
        public void ScancocodeBeginClass(string iinum)
        {
            ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.ScanCodeSelectClass, -1, true).Open(iinum);
        }

        /// <summary>
        /// 回顾课堂：恢复本机保存的课堂
        /// </summary>
        public void BeginReviewClass(string lessionCode)
        {
            ClassConfig.Instance.ReviewClassLessionCode = lessionCode;
            Global.Instance.ClassModeType = BeginClassMode.Review;
            ClassroomFacade.Instance.ClassData.ReviewClassInitialize();
        }

        public void ResumeClass()
        {
            Global.Instance.ResumeClass(new IntPtr(Global.Instance.Current.MainHandle));
        }

        public void EndClass()
        {
            Global.Instance.EndClass();
        }

        /// <summary>
        /// 联合备授课结束：本机没有联合授课窗口的资源要释放
        /// </summary>
        public void CloseUniteWindow()
        {
        }

        #endregion

        #region 课堂状态

        public string GetLessionID()
        {
            return Global.Instance.Current.LessionId;
        }

        /// <summary>
        /// 课堂模式（ClassMode：离线、在线、双线）
        /// </summary>
        public int GetClassMode()
        {
            return Global.Instance.Current.ClassMode;
        }

        public LessionStatusType GetLessonStatus(string rsid, string lessonId)
        {
            return Global.Instance.GetLessonStatus(rsid, lessonId);
        }

        public void SetPackageSentState(string packageId, string status)
        {
            Global.Instance.SetPackageSentState(packageId, status);
        }

        public bool HasUnCompletedPackage()
        {
            return Global.Instance.HasUnCompletedPackage();
        }

        public void SetSentPackageAsCompleted()
        {
            Global.Instance.SetSentPackageAsCompleted();
        }

        public bool SetCurrentLessonStatusValue<T>(LessonStatusValues statusValueType, T val)
        {
            return Global.Instance.SetCurrentLessionStatusValue(statusValueType, val);
        }

        public T GetCurrentLessonStatusValue<T>(LessonStatusValues statusValueType)
        {
            return Global.Instance.GetCurrentLessonStatusValue<T>(statusValueType);
        }

        public string GetLessonPath()
        {
            return Global.Instance.GetLessonPath();
        }

        public string GetCurrentCoursewarePage()
        {
            return Global.Instance.GetCurrentCoursewarePage();
        }

        /// <summary>
        /// 截取当前课件页，作为课堂活动下发
        /// </summary>
        public ClassAcitivityInfo CaptureCurrentPage()
        {
            string url = Global.Instance.GetCurrentCoursewarePage();
            return new ClassAcitivityInfo
            {
                pactivityid = Global.Instance.Current.CurrentExcerciseId,
                pactivityname = ResourceCulture.Instance.GetString("classmodel_title_002"),
                pactivityurl = url
            };
        }

        /// <summary>
        /// 把多屏预览的信息发给教师 Pad
        /// </summary>
        public void SendToPadScreenPreviewInfoSync(int pprimaryscreenindex, int ptype, int ptasktype, string ptaskid, ScreenInfoResponse[] pscreens)
        {
            var teacher = Global.Instance.Teacher;
            if (teacher == null)
                return;
            JApplication.Current.JServer.SendTo(teacher.ConnectionId, (int)ResponseCommandType.SendToPadScreenPreviewInfoSync,
                new { pprimaryscreenindex, ptype, ptasktype, ptaskid, pscreens });
        }

        /// <summary>
        /// 播放（rstate 非 0）或关闭课件中的音视频任务
        /// </summary>
        public void TeacherTaskPlay(string rtaskid, int rstate)
        {
            var task = (ClassroomFacade.Instance.ClassRoom.TeacherTasks ?? new List<TeacherTaskEntity>()).FirstOrDefault(t => t.ptaskid == rtaskid);
            if (task == null || task.data == null)
                return;
            var page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true);
            if (rstate != 0)
                page.Open(task.data.ToString().Replace("file://", ""));
            else
                page.Close();
        }

        #endregion

        #region 试卷、探索、活动

        public StudentExamintionContentNew GetPreHomeworkContent()
        {
            return Global.Instance.GetPreHomeworkContent();
        }

        public StudentExamintionAnswerNew GetPreHomeworkStudentAnswer(string studentId)
        {
            return Global.Instance.GetPreHomeworkStudentAnswer(studentId);
        }

        /// <summary>
        /// 教师的试卷文件（复制的任务用原任务的）
        /// </summary>
        private static Resource GetTeacherResource(DataContext db, string packageId)
        {
            string teacherId = Global.Instance.Current.TeacherId;
            var resource = db.Resources.Where(r => r.PackageId == packageId && r.UserId == teacherId).OrderByDescending(r => r.Order).FirstOrDefault();
            if (resource == null)
            {
                var package = db.Packages.Find(packageId);
                if (package != null && !string.IsNullOrEmpty(package.ParentPackageID))
                    resource = db.Resources.Where(r => r.PackageId == package.ParentPackageID && r.UserId == teacherId).OrderByDescending(r => r.Order).FirstOrDefault();
            }
            return resource;
        }

        public StudentExamintionContentNew GetExamintionContent(string rtestid)
        {
            using (var db = new DataContext())
            {
                var resource = GetTeacherResource(db, rtestid);
                return resource == null ? null : Common.GetNewExam(resource.Path);
            }
        }

        public string GetExamintionUrl(string rtestid)
        {
            using (var db = new DataContext())
            {
                var resource = GetTeacherResource(db, rtestid);
                return resource == null ? string.Empty : resource.Path.GetUrl();
            }
        }

        /// <summary>
        /// 复制的任务所复制的原任务Id（不是复制的任务时为它自己）
        /// </summary>
        public string GetOriAnuuid(string testid)
        {
            using (var db = new DataContext())
            {
                var package = db.Packages.Find(testid);
                return package != null && !string.IsNullOrEmpty(package.ParentPackageID) ? package.ParentPackageID : testid;
            }
        }

        /// <summary>
        /// 保存学生的答卷（json），开通学情统计时同时交给学情统计
        /// </summary>
        public void UploadExaminationAnswer(StudentExamintionAnswerNew answer, bool isExamClosed, long sendTimeTicks, string newid)
        {
            var current = Global.Instance.Current;
            string resourceId = Guid.NewGuid().ToString("N");
            string dir = Path.Combine(ClassConfig.Instance.ClassDir, current.LessionId, current.Code, PackageTypes.Examination, newid, answer.anstuid);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, resourceId + ".json");
            File.WriteAllText(path, JsonConvert.SerializeObject(answer));
            using (var db = new DataContext())
            {
                db.Resources.Add(new Resource
                {
                    ResourceId = resourceId,
                    PackageId = newid,
                    UserId = answer.anstuid,
                    Path = path,
                    ContentType = (int)ContentType.Json,
                    CreateUtcTime = DateTime.UtcNow.Ticks,
                    ElapsedTime = DateTime.UtcNow.Ticks - sendTimeTicks
                });
                db.SaveChanges();
            }
            ServiceType type = (ServiceType)LicenseData.Instance.GetData(LicenseDataType.Service);
            if ((type & ServiceType.Statistics) == ServiceType.Statistics)
            {
                ClassroomFacade.Instance.StatisticsService.SendStatus(answer.anuuid, StatusType.Handin, DateTime.Now, answer);
            }
        }

        public StudentExamintionAnswerNew GetExaminationAnswer(string studentId, string examinationId)
        {
            using (var db = new DataContext())
            {
                var resource = db.Resources.Where(r => r.UserId == studentId && r.PackageId == examinationId).OrderByDescending(r => r.Order).FirstOrDefault();
                if (resource == null)
                {
                    throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("classmodel_message_046"), studentId));
                }
                return Common.GetNewAnswer(resource.Path);
            }
        }

        public string GetExaminationAnswerImagePath(string studentId, string examinationId)
        {
            return Global.Instance.GetExaminationAnswerImagePath(studentId, examinationId);
        }

        public string GetExaminationQuestionAnswer(string studentId, string examinationId, string questionId)
        {
            return Global.Instance.GetExaminationQuestionAnswer(studentId, examinationId, questionId);
        }

        /// <summary>
        /// 学生是否已提交该任务的结果
        /// </summary>
        public bool CheckResultIsCommit(string studentid, string examid)
        {
            using (var db = new DataContext())
            {
                return db.Resources.Any(r => r.UserId == studentid && r.PackageId == examid);
            }
        }

        public SelfProbe GetSelfProbe(string probeId, int npage)
        {
            return Global.Instance.GetLessionSelfProbe(probeId);
        }

        public GroupProbe GetLessionGroupProbe(string probeId)
        {
            return Global.Instance.GetLessionGroupProbe(probeId);
        }

        public string GetProbeFileUrl(string probeId, string studentid, ProbeType probeType)
        {
            return Global.Instance.GetStudentProbeFileUrl(studentid, probeType, probeId);
        }

        public void UploadStudentProbeFile(string rstudentid, string rusetime, string rfiletype, ProbeType probeType, string packageId, string filepath, long sendtime)
        {
            Global.Instance.UploadStudentProbeFile(rstudentid, rusetime, rfiletype, probeType, packageId, filepath, sendtime);
        }

        public bool CheckActivityDataLength(string activityid)
        {
            return Global.Instance.CheckActivityDataLength(activityid);
        }

        public ClassAcitivityInfo GetAcitivityInfo(string activityid)
        {
            return Global.Instance.GetClassActivityInfo(activityid);
        }

        public ClassAcitivityInfo UploadClassActivityResource(string usrId, string packageId, string packageType, string fileType, int status, string ractivityname, string rfilepath)
        {
            return Global.Instance.UploadClassAcitivityResource(usrId, packageId, packageType, fileType, status, ractivityname, rfilepath);
        }

        public void UploadActivityResult(string studentid, string filetype, string packageId, string filepath, long sendTimeTicks)
        {
            Global.Instance.UploadActivityResult(studentid, filetype, packageId, filepath, sendTimeTicks);
        }

        public string GetActivityResult(string packId, string studentId)
        {
            return Global.Instance.GetActivityResult(packId, studentId);
        }

        public void UploadExcerciseResult(string rstudentid, string rfiletype, Stream stream)
        {
            Global.Instance.UploadExcerciseResult(rstudentid, rfiletype, stream);
        }

        public string GetExcerciseResult(string studentId)
        {
            return Global.Instance.GetExcerciseResult(studentId);
        }

        /// <summary>
        /// 复制任务（再来一次）：新任务的原任务为 taskid
        /// </summary>
        public TaskInfo GetCopyTaskInfo(string taskid)
        {
            using (var db = new DataContext())
            {
                var package = db.Packages.Find(taskid);
                if (package == null)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
                }
                var copy = new Package
                {
                    LessionId = package.LessionId,
                    PackageId = Guid.NewGuid().ToString("N"),
                    ParentPackageID = string.IsNullOrEmpty(package.ParentPackageID) ? package.PackageId : package.ParentPackageID,
                    PackageType = package.PackageType,
                    PackageName = package.PackageName,
                    PageNumber = package.PageNumber,
                    Status = PackageStatusType.Ready,
                    Sort = package.Sort
                };
                db.Packages.Add(copy);
                db.SaveChanges();
                return new TaskInfo { ptaskid = copy.PackageId, ptaskname = copy.PackageName, ptasktype = (int)GetTaskType(copy.PackageType) };
            }
        }

        private static LessionPreviewType GetTaskType(string packageType)
        {
            switch (packageType)
            {
                case PackageTypes.Examination: return LessionPreviewType.ClassCheck;
                case PackageTypes.Activity: return LessionPreviewType.EggBattle;
                case PackageTypes.GroupProbe: return LessionPreviewType.InsideActivity;
                case PackageTypes.SelfProbe: return LessionPreviewType.SelfPromotion;
                default: return LessionPreviewType.General;
            }
        }

        /// <summary>
        /// 学生在某任务中提交的结果
        /// </summary>
        public IEnumerable<Resource> GetResources(string userId, string packageId)
        {
            using (var db = new DataContext())
            {
                return db.Resources.Where(r => r.UserId == userId && r.PackageId == packageId).OrderByDescending(r => r.Order).ToList();
            }
        }

        /// <summary>
        /// 学生在某任务中最后提交的结果的地址
        /// </summary>
        public string GetResultUrl(string rtaskId, string rstudentId)
        {
            var result = GetResources(rstudentId, rtaskId).FirstOrDefault();
            return result == null ? string.Empty : result.Path.GetUrl();
        }

        public void AddStudentGroups(StudentGroup[] students)
        {
            Global.Instance.AddStudentGroups(students);
        }

        /// <summary>
        /// 保存晒课设置
        /// </summary>
        public void SaveTeachSunCourse(string rshaikeid, ShaikeSaveData[] rshaikedata)
        {
            Common.SaveShaikeInfo(Global.Instance.Current.LessionId, rshaikeid, rshaikedata);
        }

        #endregion

        #region 作业、导学

        public string GetStudentGuidanceHomework(string studentId)
        {
            return Global.Instance.GetStudentGuidance(studentId);
        }

        public string GetStudentHomeworkUrl(string studentId)
        {
            return Global.Instance.GetStudentHomeworkUrl(studentId);
        }

        public string GetStudentGuidanceUrl(string studentId)
        {
            return Global.Instance.GetStudentGuidanceUrl(studentId);
        }

        public string GetHomeworkUrl()
        {
            return Global.Instance.GetHomeworkUrl();
        }

        public string GetGuidanceUrl()
        {
            return Global.Instance.GetGuidanceUrl();
        }

        public string GetHomeworkResultImagePath(string studentId)
        {
            return Global.Instance.GetHomeworkResultImagePath(studentId);
        }

        public bool HasStudentResult(LessionPreviewType previewType, string packageId, string studentId)
        {
            return Global.Instance.HasStudentResult(previewType, packageId, studentId);
        }

        #endregion

        #region 评分、计时题

        public void PraiseStudent(string studentid, int point)
        {
            Global.Instance.PraiseStudent(studentid, point);
        }

        /// <summary>
        /// 对任务结果评分（教师评分，或学生之间的互评）；再次评分时改为新的分数
        /// </summary>
        public void SetScore(string rtaskId, string rfromId, string rtoId, int rpoint)
        {
            var teacher = Global.Instance.Teacher;
            using (var db = new DataContext())
            {
                var score = db.ScoreCard.FirstOrDefault(s => s.SceneId == rtaskId && s.FromUserId == rfromId && s.ToUserId == rtoId);
                if (score == null)
                {
                    score = db.ScoreCard.Add(new ScoreCard
                    {
                        ScoreId = Guid.NewGuid().ToString("N"),
                        SceneId = rtaskId,
                        FromUserId = rfromId,
                        ToUserId = rtoId,
                        ScoreType = teacher != null && teacher.UserId == rfromId ? "Score" : "ScoreBetweenStudents"
                    });
                }
                score.Score = rpoint;
                db.SaveChanges();
            }
        }

        public void IncreaseTimelyQuestionData(string studentId, QuestionAnswerType questionType)
        {
            Global.Instance.IncreaseTimelyQuestionData(studentId, questionType);
        }

        /// <summary>
        /// 记录一次即时问答（记录类型 a～e 依次为抢答、举手、抽选、点名、随堂测试）；随堂测试以题目的任务Id为记录Id
        /// </summary>
        public string SaveTimelyQuestionRecord(QuestionAnswerType recordType, string taskid, int subType = -1)
        {
            using (var db = new DataContext())
            {
                string id = string.IsNullOrEmpty(taskid) || recordType != QuestionAnswerType.TimelyTest ? Guid.NewGuid().ToString("N") : taskid;
                var record = db.TimelyQuestionRecord.Find(id);
                if (record == null)
                {
                    record = db.TimelyQuestionRecord.Add(new TimelyQuestionRecord { TimelyQuestionRecordID = id });
                }
                record.RecordType = ((char)('a' + (int)recordType - 1)).ToString();
                record.StartTime = DateTime.Now.Ticks;
                record.SubType = subType;
                db.SaveChanges();
                return id;
            }
        }

        public TimelyQuestionRecord GetTimelyQuestionRecord(string taskid)
        {
            using (var db = new DataContext())
            {
                return db.TimelyQuestionRecord.Find(taskid);
            }
        }

        /// <summary>
        /// 学生在计时题中得到的互评平均分
        /// </summary>
        public void SaveTimelyScore(string userid, string timelyQuestionID, string score)
        {
            using (var db = new DataContext())
            {
                var user = db.TimelyQuestionUser.FirstOrDefault(t => t.TimelyQuestionRecordID == timelyQuestionID && t.UserID == userid);
                if (user == null)
                {
                    user = db.TimelyQuestionUser.Add(new TimelyQuestionUser
                    {
                        RecordID = Guid.NewGuid().ToString("N"),
                        UserID = userid,
                        TimelyQuestionRecordID = timelyQuestionID,
                        EndTime = DateTime.Now.Ticks,
                        HaveSucess = "0"
                    });
                }
                user.rpbk1 = score;
                db.SaveChanges();
            }
        }

        public string GetTimelyTestSubjectFileName(string studentId)
        {
            return Global.Instance.GetStudentTimelyTestSubjectUrl(studentId);
        }

        public void UploadTimelyTestSubjectAnswer(string rsudentid, string rfiletype, string rfilepath)
        {
            Global.Instance.UploadTimelyTestSubjectAnswer(rsudentid, rfiletype, rfilepath);
        }

        #endregion
    }
}
