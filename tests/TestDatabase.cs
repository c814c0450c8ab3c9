using System;
using System.Data.Entity;
using System.IO;
using IS.DaldeNia.DAL.Common;
using SqlServerStandIn;

namespace Tests
{
    /// <summary>
    /// Makes a fresh database file from the schema script, on the SQL Server stand-in.
    /// </summary>
    public static class TestDatabase
    {
        private static readonly string Schema;

        static TestDatabase()
        {
            DbConfiguration.SetConfiguration(new SqliteStandInConfiguration());
            Schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql"));
        }

        public static UnitOfWork Create()
        {
            var unitOfWork = new UnitOfWork("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
            unitOfWork.Database.ExecuteSqlCommand(Schema);
            return unitOfWork;
        }
    }
}
