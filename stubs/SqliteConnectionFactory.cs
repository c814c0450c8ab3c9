// Stand-in for SQL Server: makes SQLite connections for the product's connection strings.
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn
{
    /// <summary>
    /// Makes a SqliteConnection and, when it opens, registers the last_rows_affected() function
    /// that the generated INSERTs call.
    /// </summary>
    public class SqliteConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            var connection = new SqliteConnection(nameOrConnectionString);
            connection.StateChange += (sender, e) =>
            {
                if (e.CurrentState == ConnectionState.Open)
                {
                    connection.CreateFunction("last_rows_affected", () => (long)raw.sqlite3_changes(connection.Handle));
                }
            };
            return connection;
        }
    }
}
