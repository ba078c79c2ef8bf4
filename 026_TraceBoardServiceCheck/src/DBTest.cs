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
        private static string connectionString = "Data Source={0}\\db;Password ='db_password_placeholder'";
        static DBTest()
        {
            string path = Path.Combine(@"C:\TEMP\data");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string filePath = @"C:\TEMP\data\db";
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
           
            Database.DefaultConnectionFactory = new SqlCeConnectionFactory("System.Data.SqlServerCe.4.0", path, string.Format(connectionString, path));
          
            Database.SetInitializer<DbContext>(new DropCreateDatabaseIfModelChanges<DbContext>());
            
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
            lock (sync)
            {
                try
                {
                    this.Database.ExecuteSqlCommand("delete from groups");

                }
                catch (Exception)
                {
                }
            }

        }

    }
}
