/*
 * Entity Framework context that exposes a Lessions set and deletes every row of the groups table
 * through raw SQL, serializing that deletion per context instance.
 */
using System;
using System.Linq;
using System.Data.Entity;
using TraceBoard.Models.Data;
using System.IO;
using System.Data.Entity.Infrastructure;

namespace TraceBoard.ServiceCheck
{
    public class DBTest : DbContext
    {
        /// <summary>
        /// 数据库连接：程序配置中名为 DBTest 的连接串（MariaDB）
        /// </summary>
        static DBTest()
        {
            // Runs once per type; if the model changes, the database is dropped and recreated,
            // losing its data.
            Database.SetInitializer<DBTest>(new DropCreateDatabaseIfModelChanges<DBTest>());
        }
        private object sync = new object();

        public System.Data.Entity.DbSet<Lession> Lessions { get; set; }

        public DBTest()
        {
            try
            {
                this.Configuration.LazyLoadingEnabled = false;
            }
            catch (Exception)
            {
            }
        }


        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }
        /// <summary>
        /// 删除所有班级数据
        /// </summary>
        public void ClearGroups()
        {
            // The lock is per instance, so separate contexts can still delete concurrently.
            lock (sync)
            {
                try
                {
                    this.Database.ExecuteSqlCommand("delete from groups");

                }
                catch (Exception)
                {
                    throw;
                }
            }

        }

    }
}
