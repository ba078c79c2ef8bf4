/*
 * Packs locally saved statistics logs into archives and uploads them to a configured stats server,
 * and records scores, lesson evaluations, note resources and classroom question counters for the
 * class. Each data method opens its own ClassDataContext, adds or changes entities and saves
 * before returning, so no context is shared between calls. The shared state is this.Teacher, which
 * PraiseStudent and EvaluateLession use as one party of a score card, and the syncEvaluate lock,
 * which Evaluate holds while writing. Evaluate, GetEvaluationStatistice and GetEvaluationNumber
 * work over the same ScoreCard rows, matched by receiver and scene.
 */
namespace TraceBoard.Models.ClassModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Dynamic;
    using System.Configuration;

    using Newtonsoft.Json.Linq;
    using Enums = TraceBoard.Models.Enums;
    using Exceptions = TraceBoard.Models.Exceptions;
    using ClassDataContext = TraceBoard.Models.ClassModel.Data.DataContext;
    using Logger = TRACEBoard.Logger;
    using Serialization = System.Runtime.Serialization;
    using Json = Newtonsoft.Json;
    using Resources = TraceBoard.Internationality;
    using System.Windows;
    using System.Collections.Concurrent;

    /// <summary>
    /// MainForm全局通信度量类。
    /// </summary>
    internal partial class Global
    {
        /// <summary>
        /// 上传统计数据
        /// </summary>
        private void UploadStatisticsInfos()
        {
            // Any failure outside the per-index handling, such as reading the setting or listing
            // the folder, is caught at the end and only written to the console.
            try
            {
                var statsServerUrl = System.Configuration.ConfigurationManager.AppSettings["StatsServerUrl"];
                // With no StatsServerUrl setting, nothing is read, zipped or sent.
                if (string.IsNullOrEmpty(statsServerUrl))
                {
                    return;
                }

                // Trailing slashes are trimmed first, so a base of "base/" gives
                // "base/api/App/LessonPreparation" rather than a doubled slash.
                var updateUrl = string.Format("{0}/api/App/LessonPreparation", statsServerUrl.TrimEnd(new char[] { '/' }));

                var localTempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass", "LogNums");
                if (Directory.Exists(localTempPath))
                {
                    // Each .idxp file marks one batch, and its name without the extension is the
                    // prefix shared by that batch's .txt and .json logs.
                    var indexFs = Directory.GetFiles(localTempPath, "*.idxp");
                    if (indexFs != null && indexFs.Length > 0)
                    {
                        foreach (var indexf in indexFs)
                        {
                            var folderName = Path.GetFileNameWithoutExtension(indexf);

                            // This catch applies to one batch, so a failed zip or upload is logged
                            // and the loop goes on to the next index file.
                            try
                            {
                                var isUploadOK = false;

                                // The index file stays open until this block ends, which is why
                                // the result is kept in isUploadOK and deletion waits until after
                                // the stream is disposed: the index itself matches the deletion
                                // pattern.
                                using (var fs = new FileStream(indexf, FileMode.Open))
                                {
                                    var sr = new StreamReader(fs, Encoding.UTF8);
                                    var content = sr.ReadToEnd();

                                    var filePaths = new List<string>();
                                    // The patterns are prefix matches, so any .txt or .json whose
                                    // name starts with the batch name is gathered, whatever
                                    // follows it.
                                    filePaths.AddRange(Directory.GetFiles(localTempPath, string.Format("{0}*.txt", folderName)));
                                    filePaths.AddRange(Directory.GetFiles(localTempPath, string.Format("{0}*.json", folderName)));

                                    if (filePaths != null && filePaths.Count > 0)
                                    {
                                        // The archive is written next to the logs as
                                        // "<batch>.ibkdb" and also starts with the batch name.
                                        var jsonLogZipPath = Path.Combine(localTempPath, string.Format("{0}.ibkdb", folderName));

                                        using (var zip = new Ionic.Zip.ZipFile(Encoding.UTF8))
                                        {
                                            foreach (var fp in filePaths)
                                            {
                                                // Passing "/" puts every file at the root of the
                                                // archive instead of under its folder path.
                                                zip.AddFile(fp, "/");
                                            }

                                            zip.Save(jsonLogZipPath);
                                        }

                                        if (File.Exists(jsonLogZipPath))
                                        {
                                            // Setting Proxy to null makes WebClient connect
                                            // directly rather than through a system proxy.
                                            using (var client = new WebClient() { Proxy = null, Encoding = Encoding.UTF8 })
                                            {
                                                client.Headers.Add("Method", "POST");
                                                client.Headers.Add("User-Agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/39.0.2171.95 Safari/537.36 OPR/26.0.1656.60");

                                                // UploadFile sends the archive as a multipart POST
                                                // and returns the raw response body.
                                                var resData = client.UploadFile(updateUrl, jsonLogZipPath);
                                                var resStr = Encoding.UTF8.GetString(resData);

                                                Logger.Logger.Instance.Debug(string.Format("同步统计数据[新] -> {0} -> {1}", folderName, resStr));

                                                // Success means a non-empty response containing "ok"
                                                // in any letter case anywhere in the text.
                                                isUploadOK = !string.IsNullOrEmpty(resStr) &&
                                                    resStr.IndexOf("ok", StringComparison.InvariantCultureIgnoreCase) >= 0;
                                            }
                                        }
                                    }
                                }

                                if (isUploadOK)
                                {
                                    // After a successful upload, every file beginning with the
                                    // batch name is removed: the index, the logs and the archive
                                    // just made.
                                    var delFilePaths = Directory.GetFiles(localTempPath, string.Format("{0}*.*", folderName));
                                    if (delFilePaths != null && delFilePaths.Length > 0)
                                    {
                                        foreach (var dfp in delFilePaths)
                                        {
                                            // Each delete has its own empty catch, so one locked
                                            // file does not stop the others from being removed.
                                            try
                                            {
                                                File.Delete(dfp);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Logger.Instance.Debug(string.Format("同步统计数据[新] -> {0} -> Exception: {1}", folderName, ex.Message));
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(string.Format("同步统计数据[新] -> Exception: {0}", ex.Message));
            }
        }


        /// <summary>
        /// 奖励学生。
        /// </summary>
        /// <param name="studentId">学生Id。</param>
        /// <param name="point">分数。</param>
        public void PraiseStudent(string studentId, int point)
        {
            Logger.Logger.Instance.Debug("Global::PraiseStudent(studentId={0}, point={1})", studentId, point);

            using (var context = new ClassDataContext())
            {
                // A new 32-character hex Guid without dashes becomes the key; the teacher is the
                // giver, the student the receiver, and the type is "Praising".
                context.ScoreCard.Add(new Models.Data.ScoreCard
                {
                    ScoreId = Guid.NewGuid().ToString("N"),
                    FromUserId = this.Teacher.UserId,
                    ToUserId = studentId,
                    Score = point,
                    ScoreType = "Praising"
                });
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 对学生的听课过程进行评价。
        /// </summary>
        /// <param name="studentId">学生Id。</param>
        /// <param name="realizeType">听课评价。</param>
        /// <returns>操作是否成功。</returns>
        public bool EvaluateLession(string studentId, Enums.ClassRealizeType realizeType)
        {
            Logger.Logger.Instance.Debug("Global::EvaluateLession(studentId={0}, realizeType={1})", studentId, realizeType);

            using (var context = new ClassDataContext())
            {
                // The student must exist in Users and a teacher must be set, otherwise a
                // ClassModelException with the localized common_message_008 text is thrown.
                if (context.Users.FirstOrDefault(u => u.UserId == studentId) == null
                    || this.Teacher == null)
                {
                    throw new Exceptions.ClassModelException(Resources.ResourceCulture.Instance.GetString("common_message_008"));
                }

                // Here the student is stored as the giver and the teacher as the receiver, the
                // score is the enum's numeric value, the scene is an empty string and no ScoreType
                // is set.
                context.ScoreCard.Add(new Models.Data.ScoreCard
                {
                    ScoreId = Guid.NewGuid().ToString("N"),
                    FromUserId = studentId,
                    ToUserId = this.Teacher.UserId,
                    Score = (float)realizeType,
                    SceneId = "",
                });
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// 课程评分（课程、相应配置等>）
        /// </summary>
        /// <param name="sceneId">课程Id</param>
        /// <param name="fromId">打分人Id</param>
        /// <param name="toId">分数接收人Id</param>
        /// <param name="rpoint">分数</param>
        /// <returns>操作是否成功</returns>
        public bool Evaluate(string scoreType, string sceneId, string fromId, string toId, float rpoint)
        {
            Logger.Logger.Instance.Debug("Global::Evaluate(sceneId={0}, fromId={1}, toId={2},rpoint={3}, scoreType={4})", sceneId, fromId, toId, rpoint, scoreType);

            using (var context = new ClassDataContext())
            {
                // Both giver and receiver must exist in Users; either one missing throws the same
                // localized ClassModelException.
                if (context.Users.FirstOrDefault(u => u.UserId == fromId) == null
                    || context.Users.FirstOrDefault(u => u.UserId == toId) == null)
                {
                    throw new Exceptions.ClassModelException(Resources.ResourceCulture.Instance.GetString("common_message_008"));
                }

                // A giver may score each scene once per score type; the receiver is not part of
                // the check, so a second score for another receiver in the same scene and type
                // also returns false.
                var query = context.ScoreCard.Where(usr => usr.FromUserId == fromId && usr.SceneId == sceneId && usr.ScoreType == scoreType);
                if (query.Count() > 0)
                {
                    // 您已经表态过了。
                    return false;
                }

                // Adding and saving happen under syncEvaluate, so threads using this Global write
                // their score cards one at a time.
                lock (syncEvaluate)
                {
                    context.ScoreCard.Add(new Models.Data.ScoreCard
                    {
                        ScoreId = Guid.NewGuid().ToString("N"),
                        FromUserId = fromId,
                        ToUserId = toId,
                        Score = rpoint,
                        SceneId = sceneId,
                        ScoreType = scoreType
                    });
                    context.SaveChanges();
                }
                Logger.Loger4Net.Instance.Info("{0}对{1}评分为：{2}", fromId, toId, rpoint);
                return true;
            }
        }


        /// <summary>
        /// 获取某个课程或系列的分数统计(如：课程、系列、优秀作品等评分获得的分数)
        /// </summary>
        /// <param name="sceneId">课程Id或系列Id或其它课程包</param>
        /// <param name="usrId">接收分数的人Id</param>
        /// <returns>总分数，分数/评分人数</returns>
        public float GetEvaluationStatistice(string sceneId, string usrId)
        {
            Logger.Logger.Instance.Debug("Global::GetEvaluationStatistice(sceneId={0}, usrId={1})", sceneId, usrId);

            using (var context = new ClassDataContext())
            {
                // Rows are matched on receiver and scene only, so scores of every type and from
                // every giver are counted together.
                var query = context.ScoreCard.Where(score => score.ToUserId == usrId && score.SceneId == sceneId);
                float totalScore = 0;
                // Despite the summary, the value returned is the mean: scores 4, 5 and 3 sum to
                // 12, and 12 divided by 3 rows gives 4; with no rows it stays 0 and no division
                // takes place.
                if (query.Count() > 0)
                {
                    // The query runs again against the store for this loop and for each later
                    // Count call.
                    foreach (var item in query)
                    {
                        totalScore += item.Score;
                    }
                    Logger.Logger.Instance.Info("{0}的总得分是：{1}", usrId, totalScore);
                    Logger.Logger.Instance.Info("对{0}评分人数是：{1}", usrId, query.Count());
                    totalScore /= query.Count();
                    Logger.Logger.Instance.Info("{0}的平均得分是：{1}", usrId, totalScore);
                }

                return totalScore;
            }
        }

        /// <summary>
        /// 获取评分次数
        /// </summary>
        /// <param name="sceneId">课程Id或系列Id或其它课程包</param>
        /// <param name="usrId">接收分数的人Id</param>
        /// <returns>分数/评分人数</returns>
        public int GetEvaluationNumber(string sceneId, string usrId)
        {
            Logger.Logger.Instance.Debug("Global::GetEvaluationNumber(sceneId={0}, usrId={1})", sceneId, usrId);

            using (var context = new ClassDataContext())
            {
                int evaNumber = 0;
                // Counts rows with the same receiver and scene filter that GetEvaluationStatistice
                // averages over, so the two results describe the same set of score cards.
                var query = context.ScoreCard.Where(score => score.ToUserId == usrId && score.SceneId == sceneId);
                evaNumber = query.Count();

                return evaNumber;
            }
        }

        /// <summary>
        /// 更新状态。
        /// </summary>
        /// <param name="rstudentid">学生Id。</param>
        /// <param name="rcount">问题Id。</param>
        /// <param name="rusetime">时间。</param>
        public void UpdateNote(string rstudentid, int rcount, long rusetime, string fileExtName, string filePath)
        {
            Logger.Logger.Instance.Debug("Global::UpdateNote(rstudentid={0}, rcount={1}, rusetime={2}, fileExtName={3}, filePath={4} )",
                rstudentid, rcount, rusetime, fileExtName, filePath);

            // 如果未EnterLession, 会导致UpdateNote无效, 故首先调用该方法。
            CheckLessionIsNull();
            using (var context = new ClassDataContext())
            {
                // The note is saved as a resource of content type Tbk under the default note
                // package, owned by the student and pointing at filePath.
                context.Resources.Add(new Models.Data.Resource
                {
                    ResourceId = Guid.NewGuid().ToString("N"),
                    PackageId = TraceBoard.Models.Data.PackageIds.NoteDefaultPackageId,
                    ContentType = (int)Enums.ContentType.Tbk,
                    UserId = rstudentid,
                    Path = filePath
                });
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 提交即时测验结果
        /// </summary>
        /// <param name="studentId">学生ID(password)</param>
        /// <param name="timelyTestQuestionType">测试类型</param>
        public void IncreaseTimelyQuestionData(string studentId, Enums.QuestionAnswerType timelyTestQuestionType)
        {
            Logger.Logger.Instance.Debug("Global::IncreaseTimelyQuestionData(studentId={0}, questionType={1})", studentId ?? "<null>", timelyTestQuestionType);


            using (var context = new ClassDataContext())
            {
                // Find looks the student up by primary key; an unknown id leaves every counter
                // unchanged and saves nothing.
                var student = context.Users.Find(studentId);
                if (student != null)
                {
                    lock(student)
                    {
                        // Each answer type raises exactly one counter by one, for example a HandUp
                        // moves HandUpNumber from 2 to 3; a type with no case here changes no
                        // counter, but the entity is still marked and saved below.
                        switch (timelyTestQuestionType)
                        {
                            case Enums.QuestionAnswerType.HandUp:
                                student.HandUpNumber += 1;
                                break;
                            case Enums.QuestionAnswerType.PointOut:
                                student.TeacherPointOutNumber += 1;
                                break;
                            case Enums.QuestionAnswerType.PreemptiveAnswer:
                                student.QuickAnswerNumber += 1;
                                break;
                            case Enums.QuestionAnswerType.Random:
                                student.RandomPointOutNumber += 1;
                                break;
                        }

                        // Marking the whole entity Modified makes the save write every column of
                        // the student row, not only the counter that changed.
                        context.Entry(student).State = System.Data.Entity.EntityState.Modified;
                        context.SaveChanges();
                    }
                }
            }
        }
    }

}
