using System.Collections.Generic;
using System.Data.Entity;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Base of the data contexts: entity sets, raw SQL queries and saving.
    /// </summary>
    public abstract class UnitOfWorkBase : DbContext
    {
        #region Constructor

        protected UnitOfWorkBase(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        #endregion

        /// <summary>
        /// The context's set of entities of type T.
        /// </summary>
        public DbSet<T> DbSet<T>() where T : class
        {
            return Set<T>();
        }

        /// <summary>
        /// Runs raw SQL; {0}-style placeholders in sql take the parameters in order.
        /// </summary>
        public IEnumerable<T> ExecuteQuery<T>(string sql, params object[] parameters)
        {
            return Database.SqlQuery<T>(sql, parameters);
        }
    }
}
