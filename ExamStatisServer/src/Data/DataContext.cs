/*
 * Entity Framework context over four tables: exam data, students, per-question item data and
 * answers. The static constructor registers an initializer that drops and rebuilds the database
 * when the model changes. Each instance turns lazy loading off, and Clear empties the tables.
 */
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
        public DbSet<ExamData> ExamData { get; set; }

        public DbSet<Students> Students { get; set; }

        public DbSet<ItemData> ItemData { get; set; }

        public DbSet<AnswerData> AnswerData { get; set; }

        /// <summary>
        /// 数据库连接：Web.config 中名为 DataContext 的连接串（MariaDB）
        /// </summary>
        static DataContext()
        {
            // Any change to a model class, such as ItemData, wipes all stored data when the
            // database is next initialized.
            Database.SetInitializer(new System.Data.Entity.DropCreateDatabaseIfModelChanges<DataContext>());
        }

        public DataContext()
        {
            try
            {
                // Related entities then load only when a query asks for them explicitly.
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
                // Deletes that ran before a failing one are kept, but the whole database is then
                // dropped.
                Database.Delete();
            }

        }
    }
}
