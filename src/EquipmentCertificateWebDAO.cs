using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentCertificateWebDAO : EquipmentCertificateDAO
    {
        #region Контруктор 
        public EquipmentCertificateWebDAO(UnitOfWork context)
            : base(context)
        { }
        #endregion

        #region Переопределение виртуальных методов контекста данных

        /// <summary>
        /// Предоставление свидетельств заводов в виде списка с необходимыми параметрами:
        /// фильтр, сортировка и отображение только активный
        /// </summary>
        /// <param name="factory_id">ID завода</param>
        /// <param name="sortString">поля сортировки</param>
        /// <param name="searchBy">колекция (пар) полей и значений</param>
        /// <param name="searchByType">колекция (пар) полей и типов</param>
        /// <param name="defaultSortBy">сортировка по умолчанию</param>
        /// <returns></returns>
        public List<EquipmentCertificate> GetCertificateByFactory(long factory_id, string sortString
                                                    , IDictionary<string, SearchItem> searchBy
                                                    , IDictionary<string, string> searchByType
                                                    , string defaultSortBy)
        {
            // Only the factory and IsActive filter runs in the database. The first ToList loads
            // those rows, so the dynamic search and sort run in memory on that list. The second
            // ToList returns the filtered, sorted result.
            return DbSetView.Where(x => x.EquipmentOriginFactory.Id == factory_id && x.IsActive)
                .ToList()
                .WhereDynamic(searchBy, searchByType)
                .OrderDynamic(sortString, defaultSortBy)
                .ToList();
        }
        #endregion
    }
}
