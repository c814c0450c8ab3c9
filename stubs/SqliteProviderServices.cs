// Stand-in for SQL Server: EF6 provider services whose SQL text comes from System.Data.SQLite.EF6
// and whose commands run on Microsoft.Data.Sqlite.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.SQLite.EF6;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Generates SQLite SQL through System.Data.SQLite.EF6 and hands it over as SqliteCommands.
    /// </summary>
    public class SqliteProviderServices : DbProviderServices
    {
        private static readonly DbProviderServices SqlGenerator =
            (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(CloneDbCommand(SqlGenerator.CreateCommandDefinition(providerManifest, commandTree).CreateCommand()));
        }

        /// <summary>
        /// A SqliteCommand with the text and parameters of the given command.
        /// </summary>
        protected override DbCommand CloneDbCommand(DbCommand fromDbCommand)
        {
            var command = new SqliteCommand(fromDbCommand.CommandText);
            foreach (DbParameter from in fromDbCommand.Parameters)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = from.ParameterName;
                parameter.DbType = from.DbType;
                parameter.Direction = from.Direction;
                parameter.Value = from.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return SqlGenerator.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlGenerator.GetProviderManifest(manifestToken);
        }
    }
}
