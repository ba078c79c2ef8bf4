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

            LeaderboardData ld = new LeaderboardData();
            ld.psubmit = new List<submit>();
            ld.preview = new List<review>();

            using (var dbcontext = new ClassModel.Data.DataContext())
            {
                //提交内容个数
                var rl = dbcontext.Resources.Where(r => r.PackageId == rtaskid && r.CreateUtcTime > 0).OrderBy(r => r.ElapsedTime).ToList();

                if (rl != null && rl.Count() > 0)
                {
                    int count = 1;
                    foreach (var r in rl)
                    {
                        var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.UserId);
                        if (user.UserType != 1)
                        {
                            ld.psubmit.Add(new submit(){order = count,username = user.UserName,userid = user.UserId,elapsedtime =  new DateTime(r.ElapsedTime).ToString("HH:mm:ss") });
                            count++;
                        }
                    }

                }
                else
                {
                    //是否签到
                    var tq = dbcontext.TimelyQuestionRecord.FirstOrDefault(tqr => tqr.TimelyQuestionRecordID == rtaskid);
                    if (tq != null)
                    {
                        var rlsign = dbcontext.TimelyQuestionUser.Where(tqu => tqu.TimelyQuestionRecordID == rtaskid).ToList();

                        int count = 1;
                        foreach (var r in rlsign)
                        {
                            var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.UserID);
                            if (user.UserType != 1)
                            {
                                ld.psubmit.Add(new submit() { order = count, username = user.UserName, userid = user.UserId, elapsedtime = new DateTime(r.EndTime - tq.StartTime).ToString("HH:mm:ss") });
                                count++;
                            }
                        }


                    }
                }

                //预览
               var pp = dbcontext.Packages.FirstOrDefault(p => p.PackageId == rtaskid);
               if (pp != null)
               {
                   if (pp.PackageType == "examination")//考试题目 
                   {
                       if (rl != null)
                       {
                           int count = 1;
                           foreach (var r in rl)
                           {
                               TraceBoard.Models.Objects.NewExamAnswerFormat.StudentExamintionAnswerNew sen = Common.GetNewAnswer(r.Path);
                               var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.UserId);
                               if (user.UserType != 1)
                               {
                                   ld.preview.Add(new review() { order = count, username = user.UserName, userid = user.UserId, score = sen.angetscore });
                                   count++;
                               }
                           }

                           //按照分数排序
                           ld.preview = ld.preview.OrderByDescending(dp =>
                           {
                               double value;
                               return double.TryParse(dp.score, out value) ? value : double.MinValue;
                           }).ToList();
                       }
                   }
                   else 
                    {
                        //做教师评分
                        var rrl1 = dbcontext.ScoreCard.Where(s => s.SceneId == rtaskid && s.FromUserId == Global.Instance.Teacher.UserId).OrderByDescending(s => s.Score).ToList();
                        if (rrl1 != null)
                        {
                            int count = 1;
                            foreach (var r in rrl1)
                            {
                                var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.ToUserId);
                                if (user.UserType != 1)
                                {
                                    ld.preview.Add(new review() { order = count, userid = user.UserId, username = user.UserName, score = r.Score.ToString() });
                                    count++;
                                }
                            }


                        }
                    }
               }
                else
               {
                   //做教师评分
                   var rrl = dbcontext.ScoreCard.Where(s => s.SceneId == rtaskid && s.FromUserId == Global.Instance.Teacher.UserId).OrderByDescending(s => s.Score).ToList();
                   if (rrl != null)
                   {
                       int count = 1;
                       foreach (var r in rrl)
                       {
                           var user = dbcontext.Users.FirstOrDefault(u => u.UserId == r.ToUserId);
                           if (user.UserType != 1)
                           {
                               ld.preview.Add(new review() { order = count, userid = user.UserId, username = user.UserName, score = r.Score.ToString() });
                               count++;
                           }
                       }


                   }
               }

                
            }


            return ld;
        }

        /// <summary>
        /// 查询小组学生
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        public List<User> GetGroupStudents(string groupid)
        {
            List<User> users = new List<User>();

            users = Global.Instance.GetGroupStudents(groupid);

            return users;
        }


        /// <summary>
        /// 查询小组共享结果
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetGroupShareResultPath(string path)
        {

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
            List<GroupShareResult> gsrl = new List<GroupShareResult>();


            if (ClassroomFacade.Instance.ClassRoom.GroupShareResultList!=null)
            {
                gsrl = ClassroomFacade.Instance.ClassRoom.GroupShareResultList.Where(g => g.groupid == rgroupid && g.taskid == rtaskid).ToList();      
            }
      
            //通过小组组号 和 任务id 查找
            string lp = string.Empty;
            for (int i = 0; i < gsrl.Count; i++)
            {
                lp += gsrl[i].pathurl;
                if (i!=gsrl.Count-1)
                {
                    lp += ",";
                }
            }

            string dir = Path.Combine(ClassConfig.Instance.ClassDir, Global.Instance.Current.LessionId, Global.Instance.Current.Code, "temp","groupshare");

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".txt");

            File.WriteAllText(path,lp,Encoding.UTF8);

            return GlobalExtension.GetUrl(path);
        }
    }
}
