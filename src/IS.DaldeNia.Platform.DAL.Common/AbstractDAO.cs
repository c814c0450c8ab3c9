using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Base of the DAOs over one entity set.
    /// </summary>
    public abstract class AbstractDAO<T> where T : class
    {
        protected readonly UnitOfWorkBase _unitOfWork;

        #region Constructor

        protected AbstractDAO(UnitOfWorkBase unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        #endregion

        #region Sets

        /// <summary>
        /// The entity set.
        /// </summary>
        protected DbSet<T> DbSet
        {
            get { return _unitOfWork.DbSet<T>(); }
        }

        /// <summary>
        /// The set with what lists load alongside; the plain set unless overridden.
        /// </summary>
        protected virtual IQueryable<T> DbSetView
        {
            get { return DbSet; }
        }

        #endregion

        /// <summary>
        /// The entity with this id, or null when there is none.
        /// </summary>
        public virtual T GetById(long id)
        {
            return DbSet.Find(id);
        }

        /// <summary>
        /// Tracks the entity as new; nothing is saved until the caller commits.
        /// </summary>
        public virtual T Add(T entity)
        {
            return DbSet.Add(entity);
        }

        /// <summary>
        /// Removes the entity with this id and saves.
        /// </summary>
        public virtual void DeleteAndCommit(long id)
        {
            DbSet.Remove(GetById(id));
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// The rows that GetAllQueryMain selects for the parameter.
        /// </summary>
        public List<T> GetAll(BaseQueryParam param)
        {
            return GetAllQueryMain(param).ToList();
        }

        protected virtual IQueryable<T> GetAllQueryMain(BaseQueryParam param)
        {
            return DbSetView;
        }
    }
}
