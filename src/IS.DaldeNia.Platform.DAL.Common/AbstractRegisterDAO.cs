namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Base of the registers read through an SQL view.
    /// </summary>
    public abstract class AbstractRegisterDAO<T> where T : class
    {
        protected readonly UnitOfWorkBase _unitOfWork;

        #region Constructor

        protected AbstractRegisterDAO(UnitOfWorkBase unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        #endregion

        #region Property

        protected abstract string registerName { get; }

        protected abstract string viewName { get; }

        /// <summary>
        /// Sort used when the caller gives none.
        /// </summary>
        protected abstract string orderBy { get; }

        #endregion

        public abstract void DeleteAndCommit(long id);

        /// <summary>
        /// Wraps sql so that it returns rows start+1 .. start+limit, numbered by sort (an ORDER BY
        /// list), or by orderBy when sort is empty.
        /// </summary>
        protected string GetPagingWithIndex(string sql, int start, int limit, string sort)
        {
            string order = string.IsNullOrWhiteSpace(sort) ? orderBy : sort;
            return "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + order + ") AS RowIndex, * FROM (" + sql + ") t) p"
                + " WHERE RowIndex BETWEEN " + (start + 1) + " AND " + (start + limit) + " ORDER BY RowIndex";
        }
    }
}
