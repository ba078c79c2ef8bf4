/*
 * Entity Framework settings for MariaDB through MySql.Data (6.9.5). That connector asks for each
 * result column in its own character set and knows no 'utf8mb3', which MariaDB reports for
 * NVARCHAR key columns and its own tables; every connection EF opens therefore asks for its
 * results in utf8mb4. For a string Contains/StartsWith/EndsWith on a variable the connector's SQL
 * writes the parameter's name into the LIKE pattern ('%p__linq__0%'); each command is mended to
 * use the parameter's value. EF finds this class because it stands in the same assembly as the
 * context (the file is linked into each assembly that holds a DbContext).
 */
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;
using System.Text.RegularExpressions;

namespace TraceBoard.Models.ClassModel.Data
{
    public class MariaDbConfiguration : DbConfiguration
    {
        public MariaDbConfiguration()
        {
            AddInterceptor(new Utf8mb4Results());
            AddInterceptor(new LikeParameters());
        }

        private class LikeParameters : DbCommandInterceptor
        {
            public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) { UseParameterValueInLike(command); }
            public override void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { UseParameterValueInLike(command); }
            public override void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { UseParameterValueInLike(command); }

            private static void UseParameterValueInLike(DbCommand command)
            {
                command.CommandText = Regex.Replace(command.CommandText, @"LIKE '(%?)(p__linq__\d+)(%?)'", "LIKE CONCAT('$1', @$2, '$3')");
            }
        }

        private class Utf8mb4Results : IDbConnectionInterceptor
        {
            public void Opened(DbConnection connection, DbConnectionInterceptionContext interceptionContext)
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SET character_set_results=utf8mb4";
                    command.ExecuteNonQuery();
                }
            }

            public void Opening(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void BeganTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext) { }
            public void BeginningTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext) { }
            public void Closed(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void Closing(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void ConnectionStringGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void ConnectionStringGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void ConnectionStringSetting(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext) { }
            public void ConnectionStringSet(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext) { }
            public void ConnectionTimeoutGetting(DbConnection connection, DbConnectionInterceptionContext<int> interceptionContext) { }
            public void ConnectionTimeoutGot(DbConnection connection, DbConnectionInterceptionContext<int> interceptionContext) { }
            public void DatabaseGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void DatabaseGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void DataSourceGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void DataSourceGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void Disposing(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void Disposed(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
            public void EnlistingTransaction(DbConnection connection, EnlistTransactionInterceptionContext interceptionContext) { }
            public void EnlistedTransaction(DbConnection connection, EnlistTransactionInterceptionContext interceptionContext) { }
            public void ServerVersionGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void ServerVersionGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
            public void StateGetting(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> interceptionContext) { }
            public void StateGot(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> interceptionContext) { }
        }
    }
}
