/*
 * Loads, for one equipment record, the mark-origin-factory link or its certificate, each by
 * projecting the navigation property in a single query.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentWebDAO : EquipmentDAO
    {
        #region Контруктор 
        public EquipmentWebDAO(UnitOfWorkBase context)
            : base(context)
        { }

        #endregion

        /// <summary>
        /// Предоставление данных формы СИ
        /// </summary>
        /// <param name="Equipment_Id">ID сведения в СИ</param>
        /// <returns></returns>
        public EquipmentMarkOriginFactory GetByEquipment(long Equipment_Id)
        {
            // Only the navigation entity is selected, not the equipment row; Single throws when no
            // equipment has this id.
            return
                DbSet.Where(x => x.Id == Equipment_Id)
                    .Select(x => x.EquipmentMarkOriginFactory)
                    .Single();
        }

        /// <summary>
        /// Предоставление данных формы СИ
        /// </summary>
        /// <param name="Equipment_Id">ID сведения в СИ</param>
        /// <returns></returns>
        public EquipmentMarkOriginFactoryCertificate GetByEquipmentCertificate(long Equipment_Id)
        {   
            // Same projection pattern, returning the certificate link; Single throws when the id
            // matches no equipment.
            return
                DbSet.Where(x => x.Id == Equipment_Id)
                    .Select(x => x.EquipmentMarkOriginFactoryCertificate)
                    .Single();
        }
    }
}
