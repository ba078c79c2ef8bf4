/*
 * Ends the running class session and resets shared classroom state. It stamps the end time, then
 * acts on the begin mode. For the listed modes it switches the data context and, when the class is
 * online or off-online, pushes results to the cloud: per-student praise and peer grades,
 * timely-question records, teacher counters, a lesson score and, on a background task, the
 * completed status. It then writes end-class data, closes previews and clears class data.
 * OfflineResource only clears class data. Every mode, including ones not in the switch, then
 * resets the config, application and cache state.
 */
using Ionic.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TraceBoard.Core;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.License;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.Cloud;
using TRACEBoard.Logger;

namespace TraceBoard.Models.ClassModel
{
    partial class Global
    {
        /// <summary>
        /// 结束课件操作
        /// </summary>
        public void EndClass()
        {
            Logger.Instance.Info("下课开始");
            //课件结束时间
            Current.EndTime = DateTime.Now.Ticks;
            switch (Instance.ClassModeType)
            {
                // These six modes share the full end-class path. OfflineResource takes a short
                // path, and any other value skips the switch and goes straight to the reset below.
                case BeginClassMode.CreateNew:
                case BeginClassMode.Resume:
                case BeginClassMode.Restart:
                case BeginClassMode.Online:
                case BeginClassMode.OnlineResource:
                case BeginClassMode.RECORDPLAYBACK:
                    FunctionType beginClassMode = (FunctionType)LicenseData.Instance.GetData(LicenseDataType.Func);
                    DataContext.SwitchToNewClassModel();
                    // Uploads happen only for Online or OffOnline; any other IsOnline value skips
                    // straight to WriteEndClassData.
                    if (IsOnline == ClassMode.Online|| IsOnline == ClassMode.OffOnline)
                    {
                        #region 上传课件中学生分数数据记录

                        Logger.Instance.Error("下课中::执行{0}开始", "SendPackageResultsToCloud");
                        SendPackageResultsToCloud();
                        Logger.Instance.Error("下课中::执行{0}完成", "SendPackageResultsToCloud");

                        // The context is disposed at the end of this block; the status task
                        // started inside it does not use it.
                        using (var db = new DataContext())
                        {
                            int usergrade = 0;
                            var studenttable = (from u in db.Users
                                               where u.LessionId == this.Current.LessionId
                                               && u.UserType == (int)UserType.Student
                                               select u).ToList();
                            foreach (var user in studenttable)
                            {
                                // Reset per student so one student's average never carries over to
                                // the next.
                                usergrade = 0;
                                // Only praise the current teacher gave this student counts here.
                                // The query is deferred, so each Count and Average runs it again.
                                var praiseScores = from s in db.ScoreCard
                                                where s.FromUserId == this.Current.TeacherId
                                                && s.ToUserId == user.UserId
                                                && s.ScoreType == "Praising"
                                                select s.Score;
                                // With no praise rows the grade stays 0 and no Average is taken on
                                // an empty set. Otherwise the mean is truncated, e.g. scores 3 and
                                // 4 give 3.5 and then 3.
                                if (praiseScores.Count() != 0)
                                {
                                    usergrade = (int)praiseScores.Average();
                                }
                                var askedQuestions = from ta in db.TeacherAskQuestionContent
                                                where ta.StudentId == user.UserId
                                                && ta.PraiseScore == -1
                                                select ta;
                                // The number of this student's asked-question rows whose
                                // PraiseScore is -1 is sent as sumgradeNum.
                                int sumgradeNum = askedQuestions.Count();

                                // The count passed here is the number of teacher praise scores,
                                // alongside the student's flower and brick counts.
                                ClassroomFacade.Instance.Cloud.PraiseStudent(this._cloudSid, this.Current.LessionId, user.UserId, user.UserName,
                                    usergrade, praiseScores.Count(), user.flowernum, user.bricknum, sumgradeNum);
                                Logger.Instance.Info("下课中::发送学生评分数据开始");

                                // Peer scores are those from anyone other than the teacher;
                                // usergrade is reused for their truncated mean.
                                var peerScores = from s in db.ScoreCard
                                                               where s.FromUserId != this.Current.TeacherId
                                                               && s.ToUserId == user.UserId
                                                               && s.ScoreType == "ScoreBetweenStudents"
                                                               select s.Score;
                                // GradeStudent is sent only when at least one peer score exists,
                                // so students with no peer grades get no call.
                                if (peerScores.Count() != 0)
                                {
                                    usergrade = (int)peerScores.Average();
                                    ClassroomFacade.Instance.Cloud.GradeStudent(this._cloudSid, this.Current.LessionId, user.UserId, user.UserName,
                                        usergrade, DateTime.UtcNow.Ticks);
                                }

                                Logger.Instance.Info("下课中::发送学生评分数据结束");
                            }

                            Logger.Instance.Error("下课中::发送即时反馈数据开始");
                            // Each answer row is joined to its question record to pick up
                            // RecordType and StartTime. This deferred query is enumerated by the
                            // loop below and again by the grouping.
                            var timelyAnswers = from tu in db.TimelyQuestionUser
                                      join tr in db.TimelyQuestionRecord on tu.TimelyQuestionRecordID equals tr.TimelyQuestionRecordID
                                      select new { tu.RecordID, tu.UserID, tu.TimelyQuestionRecordID, tu.EndTime, tu.HaveSucess,tu.rpbk1,tu.rpbk2, tr.RecordType, tr.StartTime };
                            ////01上传用户记录
                            foreach (var rd in timelyAnswers)
                            {
                                // The name is looked up per record through GetUser, not taken from
                                // the joined rows.
                                string userName = GetUser(rd.UserID).UserName;
                                // Both values are ticks, so the difference is the answer time. For
                                // example, 15,000,000 ticks gives 1.5 s, which is sent as 1500 ms.
                                TimeSpan ts = new DateTime(rd.EndTime) - new DateTime(rd.StartTime);
                                ClassroomFacade.Instance.Cloud.UploadStudentTimelyQuestionRecord(this._cloudSid, this.Current.LessionId,
                                    rd.TimelyQuestionRecordID, rd.UserID, userName, rd.RecordType, (int)ts.TotalMilliseconds, rd.HaveSucess, rd.rpbk1,"1");
                            }
                            ////02上传未答题集合
                            IEnumerable<IGrouping<string, dynamic>> answersByQuestion = timelyAnswers.GroupBy(s => s.TimelyQuestionRecordID);
                            foreach (var q in answersByQuestion)
                            {
                                List<dynamic> norecourdusers = q.ToList();
                                string timelyQuestionRecordID = norecourdusers[0].TimelyQuestionRecordID;
                                string recordType = norecourdusers[0].RecordType;
                                //计算未答题ID
                                _currentLessionOnlineUsers.ForEach(u => norecourdusers.Add(u.UserId));
                            }
                            ////03上传老师记录
                            UserTimelyQuestionDataFreq recordTypeCounts = new UserTimelyQuestionDataFreq()
                            {
                                a = db.TimelyQuestionRecord.Count(t => t.RecordType == "a"),
                                b = db.TimelyQuestionRecord.Count(t => t.RecordType == "b"),
                                c = db.TimelyQuestionRecord.Count(t => t.RecordType == "c"),
                                d = db.TimelyQuestionRecord.Count(t => t.RecordType == "d"),
                                e = db.TimelyQuestionRecord.Count(t => t.RecordType == "e"),
                            };

                            // Sent with the online user count and the lesson's start and end
                            // ticks, the end being the value set when this method started.
                            ClassroomFacade.Instance.Cloud.UploadTeacherTimelyQuestionRecord(this._cloudSid,
                                Current.LessionId, recordTypeCounts, this.Current.CourseId,
                                this._currentLessionOnlineUserCount,
                                this.Current.StartTime, this.Current.EndTime);

                            Logger.Instance.Error("下课中::发送即时反馈数据结束");

                            var grade = from s in db.ScoreCard
                                        where s.ToUserId == this.Current.TeacherId
                                        select s.Score;
                            // 80 is used when nobody scored the teacher. Otherwise the teacher's
                            // received scores are averaged and truncated.
                            int score = 80;
                            if (grade.Count() != 0)
                            {
                                score = (int)grade.Average();
                            }
                            ClassroomFacade.Instance.Cloud.EvaluateLession(this._cloudSid, this.Current.LessionId, score);

                            Logger.Instance.Error("下课中::发送下课状态开始");

                            // Uses Current.ClassMode, not IsOnline. Online always reports
                            // completion; OffOnline reports it only when AutoUploadCloudData is
                            // on.
                            if (Current.ClassMode == (int)ClassMode.Online || (Current.ClassMode == (int)ClassMode.OffOnline && ClassConfig.Instance.AutoUploadCloudData))
                            {
                                // Fire-and-forget, so EndClass does not wait. After the 500 ms
                                // sleep the lambda reads Current's fields as they are at that
                                // moment, while the reset below may already have run.
                                Task.Factory.StartNew(() =>
                                {
                                    System.Threading.Thread.Sleep(500);
                                    ClassroomFacade.Instance.Cloud.SetLessionStatus(this._cloudSid, this.Current.LessionId, LessionStatusType.Completed,
                                                Current.CourseName, Current.PointName, Current.StartTime,
                                                Current.EndTime, this._currentLessionOnlineUserCount, this.Current.Code);
                                    Logger.Instance.Error("下课中::发送下课状态结束");
                                });
                            }
                        }
                        #endregion
                    }
                    // Runs for all six modes, after any cloud uploads.
                    this.WriteEndClassData();
                    // The export flag mirrors whether this class used online or off-online mode.
                    if (IsOnline == ClassMode.OffOnline || IsOnline == ClassMode.Online)
                    {
                        ClassConfig.Instance.IsOffOnlineExport = true;
                    }
                    else
                    {
                        ClassConfig.Instance.IsOffOnlineExport = false;
                    }
                    Logger.Instance.Error("关闭课件");
                    // The preview windows are closed before the class data is cleared.
                    ClassroomFacade.Instance.Preview.CloseAll();
                    ClassroomFacade.Instance.PreviewWPF.CloseAll();
                    ClassroomFacade.Instance.ClassData.ClearData();
                    Logger.Instance.Error("下课结束");
                    break;
                // OfflineResource skips the context switch, the uploads and the end-class data;
                // only the class data is cleared.
                case BeginClassMode.OfflineResource:
                    ClassroomFacade.Instance.ClassData.ClearData();
                    break;
            }
            // Must come before the copy to JApplication below, which reads this config value.
            ClassConfig.Instance.ClassInProcessing = false;
            // JApplication.Current may be null, so both uses are guarded.
            if (JApplication.Current != null)
            {
                JApplication.Current.TeacherName = string.Empty;
            }
            ClassConfig.Instance.TeracherPhotoUrl = string.Empty;
            if (JApplication.Current != null)
            {
                JApplication.Current.ClassInProcessing = ClassConfig.Instance.ClassInProcessing;
            }
            ClassConfig.Instance.ReviewClassLessionCode = string.Empty;
            ClassConfig.Instance.TeaherIsLogin = false;

            // UserCached is cleared without a null check, unlike the two collections that follow.
            ClassroomFacade.Instance.ClassRoom.UserCached.Clear();
            if (ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam != null)
            {
                ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam.Clear();
            }
            if (ClassroomFacade.Instance.ClassRoom.TeacherTasks != null)
            {
                ClassroomFacade.Instance.ClassRoom.TeacherTasks.Clear();
            }
            // Class websites are cleared only when the list exists.
            if (_global.ClassWebsites != null)
            {
                _global.ClassWebsites.Clear();
            }
            // Puts the lesson status back to Browse once the class state is cleared.
            SetCurrentLessionStatusValue(LessonStatusValues.Browse, 3);
            // The assistant preview page is closed last, after all state is reset.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.AssistantPage, -1, true).Close(false);
        }
    }
}
