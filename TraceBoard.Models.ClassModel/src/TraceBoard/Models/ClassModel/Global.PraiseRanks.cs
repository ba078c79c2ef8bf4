/*
 * Builds praise leaderboards from score cards whose ScoreType is "Praising" and looks up a group's
 * students. Each public method opens its own DataContext and disposes it before returning, so
 * returned entities are detached from any context. The student leaderboard groups cards in memory
 * by recipient, then sorts and numbers the results. The two group methods add up per-student
 * counts with one query per student. The private class-over sender reads _cloudSid, Current and
 * _currentLessionOnlineUserCount, which belong to other parts of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data.Entity;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using TraceBoard.Models.ClassModel.Data;
using TRACEBoard.Logger;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        #region 单例模式

        /// <summary>
        /// _global
        /// </summary>
        internal static Global _global = new Global();

        #endregion
        /// <summary>
        /// 获取某个小组的学生信息
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        public List<User> GetGroupStudents(String groupid)
        {
            // Starts as an empty list so an unknown group id yields an empty result rather than
            // null.
            List<User> students = new List<User>();
            using (DataContext dc = new DataContext())
            {
                // Include loads Students together with the group; FirstOrDefault gives null when
                // no group has this id.
                Group group = dc.Groups.Include(g => g.Students).Select(grp => grp).Where(g => g.GroupId == groupid).FirstOrDefault();//根据组Id获取组信息

                if (group != null)
                {
                    students = group.Students.ToList();//获取组对应的学生信息
                }
            }
            return students;
        }

        /// <summary>
        /// 获取点赞排行榜数据
        /// </summary>
        /// <returns></returns>
        public List<PriseRankListData> GetPriseRankListData()
        {
            List<Objects.PriseRankListData> result = new List<Objects.PriseRankListData>();
            using (DataContext dc = new DataContext())
            {
                // Every praise card is loaded into memory, so the grouping and counting below run
                // client-side rather than in the database.
                List<ScoreCard> allPriseInfo = dc.ScoreCard.Where(sc => sc.ScoreType == "Praising").ToList();
                var priseInfoPerStudent = allPriseInfo.GroupBy(s => s.ToUserId);//获取每个学生的点赞信息
                foreach (var info in priseInfoPerStudent)
                {
                    List<ScoreCard> priseInfoList = info.ToList();
                    PriseRankListData rankData = new Objects.PriseRankListData();
                    rankData.PriseCount = priseInfoList.Count;
                    rankData.StudentID = info.Key;
                    // Each distinct recipient costs one extra user query to fetch the display
                    // name.
                    rankData.StudentName = dc.Users.Where(u => u.UserId == info.Key).FirstOrDefault().UserName;
                    result.Add(rankData);
                }
            }
            //降序排列、加排序号
            result = result.OrderByDescending(s => s.PriseCount).ToList();
            // Ranks are consecutive with no shared places: counts 5, 5, 3 get ranks 1, 2, 3.
            // OrderByDescending is a stable sort, so tied students keep their grouping order.
            int rankingCount = 1;
            foreach (PriseRankListData d in result)
            {
                d.Ranking = rankingCount;
                rankingCount++;
            }
            return result;
        }

        /// <summary>
        /// 获取小组点赞排行榜数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetGroupPriseRankListData()
        {
            // Keyed by group name, so two groups with the same name make Add throw an
            // ArgumentException.
            Dictionary<string, int> result = new Dictionary<string, int>();
            using (DataContext dc = new DataContext())
            {
                var groupIQueryable = dc.Groups.Include(g => g.Students).Select(grp => grp);
                List<Group> groups = groupIQueryable.ToList();
                foreach (Group g in groups)
                {
                    int count = 0;

                    foreach (User u in g.Students)
                    {
                        // One query per student; the rows are materialised and then counted, and a
                        // group with no students ends at 0.
                        int praiseCount = dc.ScoreCard.Where(sc => sc.ScoreType == "Praising" && sc.ToUserId == u.UserId).ToList().Count;
                        count = count + praiseCount;
                    }
                    result.Add(g.GroupName, count);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取组点赞排行榜数据
        /// </summary>
        /// <returns></returns>
        public List<GroupPriseRankListData> GetGroupPriseRankListDataNew()
        {
            // Uses the same summing as the dictionary version, but keeps the group id and members;
            // the list is neither sorted nor ranked.
            List<GroupPriseRankListData> groupPriseRank = new List<GroupPriseRankListData>();
            using (DataContext dc = new DataContext())
            {
                var groupIQueryable = dc.Groups.Include(g => g.Students).Select(grp => grp);//关联查找
                List<Group> groups = groupIQueryable.ToList();
                foreach (Group g in groups)
                {
                    GroupPriseRankListData rankData = new GroupPriseRankListData();
                    int count = 0;
                    foreach (User u in g.Students)
                    {
                        int praiseCount = dc.ScoreCard.Where(sc => sc.ScoreType == "Praising" && sc.ToUserId == u.UserId).ToList().Count;
                        count = count + praiseCount;
                    }
                    rankData.GroupID = g.GroupId;
                    rankData.GroupName = g.GroupName;
                    rankData.PriseCount = count;
                    // Copies the member list that was loaded by Include while the context is still
                    // open.
                    rankData.Students = g.Students.ToList();
                    groupPriseRank.Add(rankData);
                }
            }
            return groupPriseRank;
        }

        #region 下课

        /// <summary>
        /// 发送下课状态,向云平台发送下课消息
        /// </summary>
        private void SendClassOverMsgToCloud()
        {
            // Blocks the calling thread for 500 ms before the cloud call.
            Thread.Sleep(500);
            //向云平台发送下课消息
            ClassroomFacade.Instance.Cloud.SetLessionStatus(_cloudSid, Current.LessionId, LessionStatusType.Completed, Current.CourseName, Current.PointName, Current.StartTime, Current.EndTime, _currentLessionOnlineUserCount, Current.Code);
            Logger.Instance.Error("下课中::发送下课状态结束");
        }

        #endregion
    }
}
