/*
 * Reads and deactivates renter records scoped by inspectorate. DbSetView includes the Inspectorate
 * in every query. Get applies the scoping and the optional activity filter and returns a list, and
 * GetActive is Get with onlyActive true. GetAllQueryMain filters by the parameter's inspectorate
 * id when one is given.
 */
namespace IS.DaldeNia.DAL.Equipment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Core.Data.Domain.Equipment.Views;
    using Platform.Core.Data;
    using Platform.DAL.Common;
    using System.Data.Entity;

    /// <summary>
    /// The equipment renter dao.
    /// </summary>
    public class EquipmentRenterDAO : AbstractDAO<EquipmentRenter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentRenterDAO"/> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        public EquipmentRenterDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected override IQueryable<EquipmentRenter> DbSetView
        {
            get { return this.DbSet.Include(x => x.Inspectorate); }
        }

        /// <summary>
        /// Gets the active .
        /// </summary>
        /// <param name="curretnInsp">The curretn insp.</param>
        /// <param name="isMain">if set to <c>true</c> [is main].</param>
        /// <returns></returns>
        public List<EquipmentRenter> GetActive(Inspectorate curretnInsp, bool isMain)
        {
            return this.Get(curretnInsp, isMain, true).ToList();
        }

        public List<EquipmentRenter> Get(Inspectorate curretnInsp, bool isMain, bool onlyActive = false)
        {
            // When not in main mode, or in main mode with an inspectorate, the result is that
            // inspectorate's renters; only main mode without an inspectorate falls back to the
            // inspectorate with Code 0.
            if (!isMain)
            {
                return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList();
            }
            else if (curretnInsp !=null)
            {
                return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList();
            }
            else
            {
                return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0).ToList();
            }
        }

        /// <summary>
        /// Деактивация справочника
        /// </summary>
        public void DeactivateAndCommit(long id)
        {
            // Any failure while loading or saving is rethrown as ApplicationException, keeping the
            // original as the inner exception.
            try
            {
                this.GetById(id).IsActive = false;
                this._unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Невозможно деактивировать запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }

        protected override IQueryable<EquipmentRenter> GetAllQueryMain(Platform.Core.Data.Infrastructure.ParamQuery.BaseQueryParam param)
        {
            var query = DbSetView;

            // Without an inspectorate id the query returns every renter; no IsActive filter is
            // applied on either path.
            if (param.inspectorate_Id.HasValue)
            {
                query = query.Where(x => x.Inspectorate.Id == param.inspectorate_Id);
            }

            return query;
        }
    }
}
