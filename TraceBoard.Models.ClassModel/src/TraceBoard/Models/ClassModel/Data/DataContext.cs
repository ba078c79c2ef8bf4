using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.IO;
using System.Linq;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel.Data
{
    /// <summary>
    /// 课堂数据（课程、用户、分组、课件包、资源、评分……）。连接：程序配置中名为 DataContext 的连接串（MariaDB）；
    /// 回看课堂的数据在同一服务器上以课堂目录名结尾的库中。
    /// </summary>
    public class DataContext : DbContext
    {
        private const string ConnectionName = "DataContext";

        private static string _connectionString;

        private object sync = new object();

        static DataContext()
        {
            Database.SetInitializer(new DropCreateDatabaseIfModelChanges<DataContext>());
        }

        public DataContext()
            : base(CreateConnection(), true)
        {
            this.Configuration.LazyLoadingEnabled = false;
        }

        public DbSet<Lession> Lessions { get; set; }
        public DbSet<LessionPage> Pages { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Group> Groups { get; set; }
        public DbSet<Package> Packages { get; set; }
        public DbSet<Resource> Resources { get; set; }
        public DbSet<ScoreCard> ScoreCard { get; set; }
        public DbSet<TimelyQuestionRecord> TimelyQuestionRecord { get; set; }
        public DbSet<TimelyQuestionUser> TimelyQuestionUser { get; set; }
        public DbSet<TeacherAskQuestionContent> TeacherAskQuestionContent { get; set; }
        public DbSet<PhotoRecordResult> PhotoRecordResult { get; set; }

        private static DbConnection CreateConnection()
        {
            var settings = ConfigurationManager.ConnectionStrings[ConnectionName];
            DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = _connectionString ?? settings.ConnectionString;
            return connection;
        }

        /// <summary>
        /// 使用当前课堂的数据
        /// </summary>
        public static void SwitchToNewClassModel()
        {
            _connectionString = null;
        }

        /// <summary>
        /// 使用回看课堂（dbPath 为其课堂目录）的数据
        /// </summary>
        public static void SwitchToReviewClassModel(string dbPath)
        {
            var builder = new DbConnectionStringBuilder() { ConnectionString = ConfigurationManager.ConnectionStrings[ConnectionName].ConnectionString };
            builder["database"] = builder["database"] + "_" + Path.GetFileName(dbPath.TrimEnd('\\', '/'));
            _connectionString = builder.ConnectionString;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }

        /// <summary>
        /// 课程中各学生（用户Id）所在的组
        /// </summary>
        public Dictionary<string, StudentGroup> GetLessonStudentGroup(string lessionId)
        {
            var result = new Dictionary<string, StudentGroup>();
            foreach (var group in this.Groups.Include(g => g.Students).Where(g => g.LessionId == lessionId).ToList())
            {
                foreach (var student in group.Students)
                {
                    result[student.UserId] = new StudentGroup() { rstudentid = student.UserId, rgroupid = group.GroupId, rgroupname = group.GroupName };
                }
            }
            return result;
        }

        /// <summary>
        /// 课程的分组数
        /// </summary>
        public int GetGroupCount(string lessionId)
        {
            return this.Groups.Count(g => g.LessionId == lessionId);
        }

        /// <summary>
        /// 删除所有分组
        /// </summary>
        public void ClearGroups()
        {
            lock (sync)
            {
                this.Database.ExecuteSqlCommand("delete from UserGroups");
                this.Database.ExecuteSqlCommand("delete from Groups");
            }
        }

        /// <summary>
        /// 删除所有课堂数据
        /// </summary>
        public void Clear()
        {
            lock (sync)
            {
                foreach (string table in new[] { "UserGroups", "Groups", "ScoreCards", "Resources", "Packages", "LessionPages", "TimelyQuestionUsers", "TimelyQuestionRecords", "TeacherAskQuestionContents", "PhotoRecordResults", "Users", "Lessions" })
                {
                    this.Database.ExecuteSqlCommand("delete from " + table);
                }
            }
        }
    }
}
