/*
 * Reads and deactivates origin factory records, filtered by inspectorate. Every query starts from
 * DbSetView, which eagerly includes the Inspectorate, and GetQuery holds the filtering rules. Get
 * and GetActiveOriginFactory materialize that query, and GetAllQueryMain applies the same rules to
 * a typed query parameter. DeactivateAndCommit sets IsActive to false and saves at once instead of
 * deleting the row.
 */
namespace IS.DaldeNia.DAL.Equipment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Core.Data.Domain.Equipment.Views;
    using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;
    using IS.DaldeNia.DAL.Common;
    using Platform.Core.Data;
    using Platform.DAL.Common;
    using System.Data.Entity;

    /// <summary>
    /// The equipment origin factory dao.
    /// </summary>
    public class EquipmentOriginFactoryDAO : AbstractDAO<EquipmentOriginFactory>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentOriginFactoryDAO"/> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        public EquipmentOriginFactoryDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Gets the db set view.
        /// </summary>
        protected override IQueryable<EquipmentOriginFactory> DbSetView
        {
            // Including Inspectorate makes the related inspectorate available on results, and it
            // is the base every query in this class filters from.
            get { return DbSet.Include(x => x.Inspectorate); }
        }

        /// <summary>
        /// Gets the active origin factory.
        /// </summary>
        /// <param name="curretnInsp">The curretn insp.</param>
        /// <param name="isMain">if set to <c>true</c> [is main].</param>
        /// <param name="CentralizedMarkReference">if set to <c>true</c> [centralized mark reference].</param>
        /// <returns></returns>
        public List<EquipmentOriginFactory> GetActiveOriginFactory(Inspectorate curretnInsp, bool isMain, bool CentralizedMarkReference)
        {
            // Same as Get, but with onlyActive set to true, so inactive factories are excluded.
            return this.Get(curretnInsp, isMain, CentralizedMarkReference, true).ToList();
        }

        public List<EquipmentOriginFactory> Get(Inspectorate curretnInsp, bool isMain, bool CentralizedMarkReference, bool onlyActive = false)
        {
            return this.GetQuery(curretnInsp, isMain, CentralizedMarkReference, onlyActive).ToList();
        }

        public IQueryable<EquipmentOriginFactory> GetQuery(Inspectorate curretnInsp, bool isMain, bool CentralizedMarkReference, bool onlyActive = false)
        {
            // In main mode, a given inspectorate yields only its own factories, and no
            // inspectorate yields those of the inspectorate with Code 0. Otherwise, the
            // centralized flag selects Code 0 only, or the current inspectorate plus Code 0. With
            // onlyActive false, the IsActive test is switched off inside each predicate. Example:
            // isMain false, CentralizedMarkReference false and inspectorate Id 5 return the
            // factories of inspectorate 5 and of Code 0.
            if (isMain)
            {
                if (curretnInsp != null)
                {
                    return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
                }
                else
                {
                    return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0);
                }
            }
            else
            {
                if (!CentralizedMarkReference)
                {
                    return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && (x.Inspectorate.Id == curretnInsp.Id || x.Inspectorate.Code == 0));
                }
                else
                {
                    return this.DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0);
                }
            }
        }

        /// <summary>
        /// Деактивация справочника
        /// </summary>
        public void DeactivateAndCommit(long id)
        {
            try
            {
                // The flag change and the save happen together; any failure while loading or
                // saving is rethrown as ApplicationException with the original as its inner
                // exception.
                this.GetById(id).IsActive = false;
                this._unitOfWork.SaveChanges();
            }
            catch(Exception ex)
            {
                throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }

        protected override IQueryable<EquipmentOriginFactory> GetAllQueryMain(Platform.Core.Data.Infrastructure.ParamQuery.BaseQueryParam param)
        {
            // Any other parameter type is rejected before the cast below.
            if (!(param is EquipmentOriginFactoryQueryParam))
            {
                throw new Exception("param не является типом EquipmentOriginFactoryQueryParam.");
            }
            var par = (EquipmentOriginFactoryQueryParam)param;

            // The temporary Inspectorate carries only Id and Code, which are all GetQuery
            // compares; inspectorate_Id.Value throws if it is not set.
            var insp = new Inspectorate { Id = param.inspectorate_Id.Value, Code = par.InspectorateCode };

            // onlyActive stays false here, so the IsSelect check below decides activity filtering;
            // IsMain, CentralizedMarkReference and IsSelect are read with .Value and must be set.
            var query = GetQuery(insp, par.IsMain.Value, par.CentralizedMarkReference.Value);

            if (!par.IsSelect.Value) // если не выборка, то фильтруем по активным
            {
                query = query.Where(x => x.IsActive);
            }

            return query;
        }
    }
}
