using System;
using System.Linq;
using System.Data.Entity;
using System.IO;
using ExamStatisServer.Utility;
using ExamStatisServer.Data.Model;
using System.Configuration;

namespace ExamStatisServer.Data
{
	public class DataContext : DbContext
    {
        /// <summary>
        /// 数据库连接
        /// </summary>
        private static string connectionString = "Data Source={0}/db;Password ='YOUR_DB_PASSWORD'";

        public DbSet<ExamData> ExamData { get; set; }

        public DbSet<Students> Students { get; set; }

        public DbSet<ItemData> ItemData { get; set; }

        public DbSet<AnswerData> AnswerData { get; set; }

        static DataContext()
        {
            var directory = Path.Combine(Config.Instance.DataDir, "dbdata");
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            } 
            var connect = string.Format(connectionString, directory);
            Database.DefaultConnectionFactory = new System.Data.Entity.Infrastructure.SqlCeConnectionFactory("System.Data.SqlServerCe.4.0", directory, connect);
            Database.SetInitializer(new System.Data.Entity.DropCreateDatabaseIfModelChanges<DataContext>());
        }

        public DataContext()
        {
            try
            {
                this.Configuration.LazyLoadingEnabled = false;
            }
            catch (Exception exp)
            {
                LogerHelper.WriteLog(exp.ToString());
            }
        }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
           
        }

        public void Clear()
        {
            try
            {
                Database.ExecuteSqlCommand("delete from ExamDatas");
                Database.ExecuteSqlCommand("delete from Students");
                Database.ExecuteSqlCommand("delete from ItemDatas");
                Database.ExecuteSqlCommand("delete from AnswerDatas");
            }
            catch
            {
                Database.Delete();
            }

        }
    }
}
