/*
 * Stores and reads students' in-class test submissions and related per-student results, opening a
 * new DataContext for each call. When a student submits, SaveTimelyQuestionUser reads the test
 * record's type and subtype. For Speak recordings it first converts the file to mp3 with an
 * external ffmpeg process, run one at a time under the class-wide runLock. It then inserts or
 * updates the single TimelyQuestionUser row for that test and user. SaveTimelyQuestionHaveSuccess
 * later flags that row, and the lookup methods read rows back with an empty string or -1 when
 * nothing matches. The class also checks the license and attached screens for dual-screen support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using TraceBoard.Models.ClassModel.Data;
using TRACEBoard.Logger;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using System.Net.Security;
using TraceBoard.Internationality;
using TraceBoard.Models.License;

namespace TraceBoard.Models.ClassModel
{
    //课堂活动接口实现
    public partial class LessionActivity : ILessionActivity,IHost
    {
        /// <summary>
        ///  检查随堂测试 用户是否提交
        /// </summary>
        /// <param name="stuid">用户ID</param>
        /// <param name="taskid">测试ID</param>
        /// <returns></returns>
        public bool CheckTimelyQuestionUserIsCommit(string stuid, string taskid)
        {
            // Stays false unless a submission row is found.
            bool committed = false;
            using (DataContext context = new DataContext())
            {
                // A row matching both the test ID and the user ID counts as a submission, and more
                // than one matching row still just gives true.
                if (
                    context.TimelyQuestionUser.Where(
                            tq => tq.TimelyQuestionRecordID == taskid && tq.UserID == stuid)
                        .Count() > 0)
                {
                    committed = true;
                }
            }
            return committed;
        }

        /// <summary>
        /// 学生提交随堂测试
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="timelyQuestionID">测试ID</param>
        /// <param name="answer">答案</param>
        /// <param name="path">录音路径或者照片路径</param>
        public void SaveTimelyQuestionUser(string userid, string timelyQuestionID, string answer,
            string path)
        {
            Logger.Instance.Debug("LessionActivity::SaveTimelyQuestionRecord()");
            using (DataContext context = new DataContext())
            {
                // Type and subtype come from the test record keyed by timelyQuestionID, and
                // together they decide both the stored flag and whether the file is converted.
                var type = context.TimelyQuestionRecord.Find(timelyQuestionID).RecordType;
                var subtype = context.TimelyQuestionRecord.Find(timelyQuestionID).SubType;
                // issubject only takes effect when a new row is inserted, as its HaveSucess value:
                // types "c", "d" and "e" give "1", and any other type, such as "a", gives "0".
                var issubject = "0";
                if ((type == "c" || type == "d") || type == "e")
                {
                    issubject = "1";
                }
                //统一转换为mp3格式
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    // Only Speak answers are converted, and path switches to the mp3 only if that
                    // file exists afterwards, so a failed conversion keeps the original path.
                    if (subtype == (int)EnumTimelyQuestionSubType.Speak)
                    {
                        this.ToMp3(path);
                        // The mp3 name keeps the folder and base name and swaps the extension,
                        // e.g. "D:\rec\s1.wav" becomes "D:\rec\s1.mp3".
                        var mp3Path = path.Substring(0, path.LastIndexOf('.')) + ".mp3";
                        if (File.Exists(mp3Path))
                        {
                            path = mp3Path;
                        }
                    }
                }
                // On resubmission only rpbk3 is overwritten; the earlier answer, EndTime and
                // HaveSucess are kept.
                if (context.TimelyQuestionUser.Where(
                            tq => tq.TimelyQuestionRecordID == timelyQuestionID && tq.UserID == userid)
                        .Count() > 0)
                {   
                    var timelyuser = context.TimelyQuestionUser.Where(
                            tq => tq.TimelyQuestionRecordID == timelyQuestionID && tq.UserID == userid).FirstOrDefault();
                    if (timelyuser != null)
                    {
                        timelyuser.rpbk3 = path;  // 发言包存储路径
                        context.Entry(timelyuser).State = System.Data.Entity.EntityState.Modified;
                        context.SaveChanges();
                    }
                }
                else
                {
                    // The new row gets a 32-hex-digit GUID without hyphens as its key, the current
                    // local time in ticks as EndTime, "-1" in rpbk1, the answer in rpbk2 and the
                    // file path in rpbk3.
                    context.TimelyQuestionUser.Add(new TimelyQuestionUser
                    {
                        RecordID = Guid.NewGuid().ToString("N"),
                        UserID = userid,
                        TimelyQuestionRecordID = timelyQuestionID,
                        EndTime = DateTime.Now.Ticks,
                        HaveSucess = issubject,
                        rpbk1 = "-1",
                        rpbk2 = answer,
                        rpbk3 = path
                    });
                    context.SaveChanges();
                }
            }
           
        }

        /// <summary>
        /// Converts the file to an mp3 beside it, blocking until ffmpeg exits; failures are only
        /// logged, so callers detect success by checking that the mp3 file exists.
        /// </summary>
        private void ToMp3(string recordPath)
        {
            try
            {
                // runLock is reached through the class name, so conversions from every instance
                // run one after another.
                lock (LessionActivity.runLock)
                {
                    var target = recordPath.Substring(0, recordPath.LastIndexOf('.')) + ".mp3";
                    using (Process process = new Process())
                    {
                        // The executable is given by name only, not by full path, so it must be
                        // found from the process's search locations.
                        process.StartInfo.FileName = "ffmpeg.exe";
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardInput = true;
                        process.StartInfo.RedirectStandardOutput = false;
                        process.StartInfo.RedirectStandardError = false;
                        process.StartInfo.CreateNoWindow = true;
                        // Both paths are wrapped in quotes so paths containing spaces reach ffmpeg
                        // as single arguments.
                        process.StartInfo.Arguments = string.Format("-i \"{0}\" \"{1}\"", recordPath, target);
                        process.Start();
                        // Input is redirected and closed at once, so ffmpeg cannot wait on console
                        // input, which would leave WaitForExit blocked.
                        process.StandardInput.Close();
                        process.WaitForExit();
                    } 
                }
            }
            catch (Exception ex)
            {
                // Errors such as a failed process start are logged here and not rethrown, so the
                // submission is still saved with the original file.
                Logger.Instance.Error("拍照题错误:" + ex.Message);
            }
            
        }

        /// <summary>
        /// 提交描红成功标识
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="timelyQuestionID">测试ID</param>
        public void SaveTimelyQuestionHaveSuccess(string userid, string timelyQuestionID)
        {
            Logger.Instance.Debug("LessionActivity::SaveTimelyQuestionRecord()");
            using (DataContext context = new DataContext())
            {
                // Marks an existing submission as succeeded. If there is no row, this only logs
                // and returns without creating one, so SaveTimelyQuestionUser must have run first.
                var model = context.TimelyQuestionUser.Where(
                            t => t.TimelyQuestionRecordID == timelyQuestionID && t.UserID == userid).FirstOrDefault();
                if (model == null)
                {
                    Logger.Instance.Debug("Global::timely not found！");
                    return;
                }
                model.HaveSucess = "1";
                context.Entry(model).State = System.Data.Entity.EntityState.Modified; 
                context.SaveChanges(); 
            }
        }

        /// <summary>
        /// Returns the Path of the student's first Resource for the resolved package, or an empty
        /// string. Homework always uses the default pre-homework package ID. A subject test first
        /// takes the student's answer from TimelyTestStatisticeAnswer, but the lookup below still
        /// runs with the caller's packageId and replaces that answer if a resource is found.
        /// </summary>
        public string HasStudentResultReturnPath(LessionPreviewType previewType, string packageId, string studentId)
        {
            string ret = string.Empty;

            Logger.Instance.Debug("LessionActivity::HasStudentResultReturnPath(previewType={0}, packageId={1}, studentId={2})", previewType, packageId ?? "<null>", studentId);

            if (previewType == LessionPreviewType.Homework)
            {
                packageId = PackageIds.PreHomeworkDefaultPackageId;
            }
            else if (previewType == LessionPreviewType.TimelyTesting)
            {
                if (TimelyTestStatisticeAnswer.Instance.IsSubjectTest)
                {
                    ret = TimelyTestStatisticeAnswer.Instance.GetStudentAnswer(studentId);
                }
                else
                {
                    packageId = Global.Instance.Current.CurrentTimelyTestingId;
                }
            }

            using (DataContext context = new DataContext())
            {
                // Only the first matching resource is used, and the query sets no order.
                List<Resource> resources = context.Resources.Where(r => r.UserId == studentId && r.PackageId == packageId).ToList();
                if (resources.Count > 0)
                {
                    ret = resources[0].Path;
                }
            }

            return ret;
        }

        /// <summary>
        /// 将本节课的用户数 保存进入历史课次统计表中
        /// </summary>
        public void SaveCurrentLessionOnlineUserCount()
        {
            Global.Instance.SaveCurrentLessionOnlineUserCount();
        }

        //提交针对当前学生当前资源的问号数量
        public void SubmitProbeCount(string rstudentid, ProbeType rprobetype, string rtaskid, int rprobecount)
        {
            Logger.Instance.Debug("Global::SubmitProbeCount");
            using (DataContext context = new DataContext())
            {
                // The task ID is matched against the resource's PackageId; if there is no
                // resource, this logs and stores nothing.
                Resource resource = context.Resources.Where(r => r.PackageId == rtaskid && r.UserId == rstudentid).FirstOrDefault();
                if (resource == null)
                {
                    Logger.Instance.Debug("Global::SubmitProbeCount resource not found！");
                    return;
                }
                // In the default unchecked context, counts outside the short range wrap, e.g.
                // 40000 is stored as -25536.
                resource.Count = (short)rprobecount;
                context.Entry(resource).State = System.Data.Entity.EntityState.Modified;
                context.SaveChanges();
            }
        }

        //教师机判断是否是支持双屏
        public bool CheckSupportMultiScreen()
        {
            //获取授权文件,判断是否有备授权.
            FunctionType ft = (FunctionType)LicenseData.Instance.GetData(LicenseDataType.Func);

            // Both the licensed MultiScreens bit and more than one attached screen are required;
            // either one missing gives false.
            if (((long)ft & (long)FunctionType.MultiScreens) == (long)FunctionType.MultiScreens)
            {
                int screenCount = Screen.AllScreens.Count();
                if (screenCount > 1)
                {
                    return true;
                }
            }

            return false;
        } 

        /// <summary>
        /// 获取学生当前随堂测试的类型
        /// </summary>
        /// <param name="rpackid"></param>
        /// <returns></returns>
        public int GetStudentTimelyTestType(string rpackid)
        {
            // -1 means no test record matches rpackid. Otherwise the subtype is returned whatever
            // the record type is.
            var subtype = -1;
            using (DataContext context = new DataContext())
            {
                var trecord = context.TimelyQuestionRecord.Where(t => t.TimelyQuestionRecordID == rpackid).FirstOrDefault();
                if (trecord != null)
                {
                    subtype = trecord.SubType;
                }
            }
            return subtype;
        }


        /// <summary>
        /// 根据userid，获取user信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public User GetUser(string userId)
        {
            Logger.Instance.Debug("ISchoolActivity::GetUser(userId={0})", userId);

            using (DataContext context = new DataContext())
            {
                // Find looks the user up by primary key. A missing user raises ClassModelException
                // with a localized message instead of returning null.
                User user = context.Users.Find(userId);
                if (user == null)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_007"));
                }

                return user;
            }
        }


        /// <summary>
        /// 根据studentid taskid 获取发言包存储路径
        /// </summary>
        /// <param name="studentid"></param>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public string GetTimelyTestResultPath(string studentid, string taskid)
        {
            string ret = string.Empty;

            using (DataContext context = new DataContext())
            {
                // Reads back rpbk3, the file path written by SaveTimelyQuestionUser, or an empty
                // string when the student has no submission row for this test.
                TimelyQuestionUser tuser = context.TimelyQuestionUser.Where(t => t.UserID == studentid && t.TimelyQuestionRecordID == taskid).FirstOrDefault();
                if (tuser != null)
                {
                    ret = tuser.rpbk3;
                }
            }

            return ret;
        }

        /// <summary>
        /// True only for type "e" tests whose subtype is DrawStar, AnswerQuestion or Speak. This is
        /// a narrower rule than the c/d/e check SaveTimelyQuestionUser uses for HaveSucess, and a
        /// missing record gives false.
        /// </summary>
        public bool TimelyTestIsSubject(string taskid)
        {
            var ret = false;
            using (DataContext context = new DataContext())
            {
                var trecord = context.TimelyQuestionRecord.Find(taskid);
                if (trecord != null)
                {
                    if (trecord.RecordType == "e")
                    {
                        if (trecord.SubType == (int)EnumTimelyQuestionSubType.DrawStar ||
                            trecord.SubType == (int)EnumTimelyQuestionSubType.AnswerQuestion ||
                            trecord.SubType == (int)EnumTimelyQuestionSubType.Speak)
                        {
                            ret = true;
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the subtype only for type "e" tests, and -1 for any other type or a missing
        /// record, unlike GetStudentTimelyTestType, which returns the subtype for every type.
        /// </summary>
        public int GetTestType(string taskid)
        { 
            var ret = -1;
            using (DataContext context = new DataContext())
            {
                var trecord = context.TimelyQuestionRecord.Find(taskid);
                if (trecord != null)
                {
                    if (trecord.RecordType == "e")
                    {
                        ret = trecord.SubType;
                    }
                    else
                    {
                        ret = -1;
                    }
                }
            }
            return ret;
        }
    }
}
