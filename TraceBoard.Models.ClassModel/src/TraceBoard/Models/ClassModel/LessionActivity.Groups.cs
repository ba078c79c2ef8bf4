/*
 * Builds the data behind the leaderboard and group-share views of a lesson activity.
 * GetLeaderboardData opens one DataContext and fills two lists for a task id: a submission list,
 * taken from resources or, when there are none, from timely question answers, and a score list,
 * taken from exam answer files for "examination" packages or else from the current teacher's score
 * cards. Teacher accounts are left out of every list. GetShareResultListUrl joins a group's share
 * urls for a task into a new text file under the lesson's temp folder and returns that file's url.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TraceBoard.Core;
using System.IO;
using Newtonsoft.Json;
using TraceBoard.Models.Objects;
using System.Diagnostics;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using TraceBoard.Models.Data;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel;
using TraceBoard.Models.ClassModel.Utility;
using System.Data.Entity;
using TraceBoard.Models.ClassModel.Data;

namespace TraceBoard.Models.ClassModel
{
    public partial class LessionActivity : ILessionActivity, IHost
    {
        /// <summary>
        /// 根据任务id查询比分对象
        /// </summary>
        /// <param name="rtaskid"></param>
        /// <returns></returns>
        public LeaderboardData GetLeaderboardData(string rtaskid)
        {
            TRACEBoard.Logger.Logger.Instance.Debug("LessionActivity::GetLeaderboardData");

            // Both lists are created up front, so the caller gets empty lists rather than null
            // when nothing matches.
            LeaderboardData leaderboard = new LeaderboardData();
            leaderboard.psubmit = new List<submit>();
            leaderboard.preview = new List<review>();

            using (var dbcontext = new ClassModel.Data.DataContext())
            {
                //提交内容个数
                var submissions = dbcontext.Resources.Where(r => r.PackageId == rtaskid && r.CreateUtcTime > 0).OrderBy(r => r.ElapsedTime).ToList();

                // ToList never returns null, so this branch really turns on the count. Only
                // resources with CreateUtcTime above zero are counted, and they come ordered by
                // ascending ElapsedTime, so the fastest submitter is first.
                if (submissions != null && submissions.Count() > 0)
                {
                    // The count goes up only for non-teachers, so rows for student, teacher,
                    // student get orders 1 and 2 with no gap.
                    int count = 1;
                    foreach (var r in submissions)
                    {
                        var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.UserId);
                        if (user.UserType != (int)UserType.Teacher)
                        {
                            // ElapsedTime is read as DateTime ticks and formatted as a time of
                            // day, e.g. 900,000,000 ticks (90 s) gives "00:01:30"; anything of a
                            // day or more shows only the part below one day.
                            leaderboard.psubmit.Add(new submit(){order = count,username = user.UserName,userid = user.UserId,elapsedtime =  new DateTime(r.ElapsedTime).ToString("HH:mm:ss") });
                            count++;
                        }
                    }

                }
                else
                {
                    //是否签到
                    var record = dbcontext.TimelyQuestionRecord.FirstOrDefault(tqr => tqr.TimelyQuestionRecordID == rtaskid);
                    // With no submitted resources, the task id is tried as a timely question
                    // record id instead.
                    if (record != null)
                    {
                        var answers = dbcontext.TimelyQuestionUser.Where(tqu => tqu.TimelyQuestionRecordID == rtaskid).ToList();

                        int count = 1;
                        foreach (var r in answers)
                        {
                            var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.UserID);
                            if (user.UserType != (int)UserType.Teacher)
                            {
                                // The time shown is the answer's EndTime minus the record's
                                // StartTime, in ticks. This query sets no sort, so the orders
                                // follow the order in which the rows come back.
                                leaderboard.psubmit.Add(new submit() { order = count, username = user.UserName, userid = user.UserId, elapsedtime = new DateTime(r.EndTime - record.StartTime).ToString("HH:mm:ss") });
                                count++;
                            }
                        }


                    }
                }

                //预览
               var package = dbcontext.Packages.FirstOrDefault(p => p.PackageId == rtaskid);
               // When no package matches the task id, the teacher score path below is used, the
               // same as for non-exam packages.
               if (package != null)
               {
                   if (package.PackageType == "examination")//考试题目 
                   {
                       // This reuses the submission list from above, so an empty list, including
                       // the timely question case, adds no score rows.
                       if (submissions != null)
                       {
                           int count = 1;
                           foreach (var r in submissions)
                           {
                               // Each submission's answer is loaded from its resource Path, and
                               // its score is kept as a string.
                               TraceBoard.Models.Objects.NewExamAnswerFormat.StudentExamintionAnswerNew answer = Common.GetNewAnswer(r.Path);
                               var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.UserId);
                               if (user.UserType != (int)UserType.Teacher)
                               {
                                   // The order here is the submission rank; the list is re-sorted
                                   // by score below, so after that the order values no longer
                                   // follow list position.
                                   leaderboard.preview.Add(new review() { order = count, username = user.UserName, userid = user.UserId, score = answer.angetscore });
                                   count++;
                               }
                           }

                           //按照分数排序
                           leaderboard.preview = leaderboard.preview.OrderByDescending(dp =>
                           {
                               double value;
                               // Scores that don't parse sort last, e.g. "85", "", "92" end up as
                               // 92, 85, "".
                               return double.TryParse(dp.score, out value) ? value : double.MinValue;
                           }).ToList();
                       }
                   }
                   else 
                    {
                        //做教师评分
                        var teacherScores = dbcontext.ScoreCard.Where(s => s.SceneId == rtaskid && s.FromUserId == Global.Instance.Teacher.UserId).OrderByDescending(s => s.Score).ToList();
                        // Only the current teacher's score cards are used, sorted by descending
                        // Score, so the order here is the score rank.
                        if (teacherScores != null)
                        {
                            int count = 1;
                            foreach (var r in teacherScores)
                            {
                                var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.ToUserId);
                                if (user.UserType != (int)UserType.Teacher)
                                {
                                    leaderboard.preview.Add(new review() { order = count, userid = user.UserId, username = user.UserName, score = r.Score.ToString() });
                                    count++;
                                }
                            }


                        }
                    }
               }
                else
               {
                   //做教师评分
                   var teacherScores = dbcontext.ScoreCard.Where(s => s.SceneId == rtaskid && s.FromUserId == Global.Instance.Teacher.UserId).OrderByDescending(s => s.Score).ToList();
                   // Same teacher score path as the non-exam branch, for tasks with no package
                   // row.
                   if (teacherScores != null)
                   {
                       int count = 1;
                       foreach (var r in teacherScores)
                       {
                           var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.ToUserId);
                           if (user.UserType != (int)UserType.Teacher)
                           {
                               leaderboard.preview.Add(new review() { order = count, userid = user.UserId, username = user.UserName, score = r.Score.ToString() });
                               count++;
                           }
                       }


                   }
               }

                
            }


            return leaderboard;
        }

        /// <summary>
        /// 查询小组学生
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        public List<User> GetGroupStudents(string groupid)
        {
            // Passes straight through to the global group lookup.
            return Global.Instance.GetGroupStudents(groupid);
        }


        /// <summary>
        /// 查询小组共享结果
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetGroupShareResultPath(string path)
        {

            // Turns a local path into a url through the shared helper.
            return GlobalExtension.GetUrl(path);
        }


        /// <summary>
        /// 查询小组共享结果
        /// </summary>
        /// <param name="rgroupid"></param>
        /// <param name="rtaskid"></param>
        /// <returns></returns>
        public string GetShareResultListUrl(string rgroupid, string rtaskid)
        {
            List<GroupShareResult> shareResults = new List<GroupShareResult>();


            // If the classroom has no share list, shareResults stays empty and a file with empty
            // text is still written.
            if (ClassroomFacade.Instance.ClassRoom.GroupShareResultList!=null)
            {
                shareResults = ClassroomFacade.Instance.ClassRoom.GroupShareResultList.Where(g => g.groupid == rgroupid && g.taskid == rtaskid).ToList();      
            }
      
            //通过小组组号 和 任务id 查找
            string urls = string.Empty;
            // Joins the urls with commas and no trailing comma, e.g. three results give "a,b,c".
            for (int i = 0; i < shareResults.Count; i++)
            {
                urls += shareResults[i].pathurl;
                if (i!=shareResults.Count-1)
                {
                    urls += ",";
                }
            }

            // The folder depends on the current lesson's LessionId and Code, so a current lesson
            // must be set before this runs.
            string dir = Path.Combine(ClassConfig.Instance.ClassDir, Global.Instance.Current.LessionId, Global.Instance.Current.Code, "temp","groupshare");

            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // A fresh GUID name keeps calls from overwriting each other's files, so every call
            // adds a new file.
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".txt");

            // With Encoding.UTF8, File.WriteAllText writes a byte order mark ahead of the text.
            File.WriteAllText(path,urls,Encoding.UTF8);

            // The caller gets the url of the file holding the list, not the list itself.
            return GlobalExtension.GetUrl(path);
        }
    }
}
