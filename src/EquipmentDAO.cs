/*
 * Loads one equipment record with its mark, the mark's group and inspectorate, inspector, renter
 * and country, and guards deletion. The record is removed through the base class only when no
 * admonishment, prescription or presentment violation row refers to it by Equipment_Id.
 */
using System;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentDAO : AbstractDAO<Core.Data.Equipment>
    {
        #region ctor

        public EquipmentDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Single throws when no row has this id, so callers get an exception rather than null for
        /// a missing record.
        /// </summary>
        public override Core.Data.Equipment GetById(long id)
        {
            return DbSet.Include(x => x.EquipmentMark)
                .Include(x => x.EquipmentMark.EquipmentMarkGroup)
                .Include(x => x.EquipmentMark.Inspectorate)
                .Include(x => x.Inspector)
                .Include(x => x.EquipmentRenter)
                .Include(x => x.Country)
                .Single(x => x.Id == id);

        }

        #endregion

        /// <summary>
        /// The three checks run in this order and stop at the first match, so the message names the
        /// first kind of document found. When any check throws, nothing is deleted.
        /// </summary>
        public override void DeleteAndCommit(long id)
        {
            //удаление запрещено в случае, если оборудование имеется в предостерениях
            if (_unitOfWork.DbSet<AdmonishmentObjectViolation>().Any(x => x.Equipment_Id == id))
            {
                throw new System.ApplicationException("Удаление запрещено. Запись используется в предостережении.");
            }
            //удаление запрещено в случае, если оборудование имеется в предписаниях
            if (_unitOfWork.DbSet<PrescriptionObjectViolation>().Any(x => x.Equipment_Id == id))
            {
                throw new System.ApplicationException("Удаление запрещено. Запись используется в предписании.");
            }
            //удаление запрещено в случае, если оборудование имеется в представлениях
            if (_unitOfWork.DbSet<PresentmentObjectViolation>().Any(x => x.Equipment_Id == id))
            {
                throw new System.ApplicationException("Удаление запрещено. Запись используется в представлении.");
            }
            base.DeleteAndCommit(id);
        }
    }
}
