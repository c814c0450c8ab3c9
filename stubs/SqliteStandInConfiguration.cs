// Stand-in for SQL Server: an EF6 configuration that runs the product's contexts on SQLite, for
// the example and the tests. The host sets it before the first context is made.
using System.Data.Entity;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Provider, default connection factory and T-SQL interceptor of the SQLite stand-in.
    /// </summary>
    public class SqliteStandInConfiguration : DbConfiguration
    {
        public const string ProviderName = "Microsoft.Data.Sqlite";

        public SqliteStandInConfiguration()
        {
            SetProviderFactory(ProviderName, SqliteFactory.Instance);
            SetProviderServices(ProviderName, new SqliteProviderServices());
            SetDefaultConnectionFactory(new SqliteConnectionFactory());
            AddInterceptor(new TransactSqlInterceptor());
        }
    }
}
