using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
using System.Collections.Generic;
using IS.DaldeNia.Core.Data.Domain.Equipment.Views;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentMarkWebDAO : EquipmentMarkDAO
    {
        #region Контруктор 

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст БД</param>
        public EquipmentMarkWebDAO(UnitOfWork context)
            : base(context)
        { }

        #endregion

        /// <summary>
        /// Получить список марок для справочника
        /// </summary>
        /// <param name="originFactory">Предприятие изготовитель</param>
        /// <param name="sortString">Параметры сортировки</param>
        /// <param name="searchBy">Параметры поиска</param>
        /// <param name="searchByType">Типы данных</param>
        /// <param name="defaultSortBy">Сортировка по умолчанию</param>
        /// <returns></returns>
        public List<EquipmentMark> Get(EquipmentOriginFactory originFactory, string sortString,
            IDictionary<string, SearchItem> searchBy,
            IDictionary<string, string> searchByType, string defaultSortBy)
        {
            // Only the factory filter and the group Include run in SQL. Search and sort run in
            // memory after ToList. originFactory.Id is read when the query is built, so a null
            // originFactory fails here.
            return
                DbSetView.Where(x => x.EquipmentMarkOriginFactory.Any(y => y.EquipmentOriginFactory.Id == originFactory.Id))
                    .Include(x => x.EquipmentMarkGroup)
                    .ToList()
                    .WhereDynamic(searchBy, searchByType).OrderDynamic(sortString, defaultSortBy)
                    .ToList();
        }

        /// <summary>
        /// Предоставление марок с сортировкой и поиском по странично
        /// </summary>
        /// <param name="inspectorate">Инспекция</param>
        /// <param name="EquipmentMarkGroup">группа марок</param>
        /// <param name="onlyActive"></param>
        /// <param name="isMain"></param>
        /// <param name="centralizedEquipmentMarkReference"></param>
        /// <param name="start">начальная позиция</param>
        /// <param name="limit">количество элементов на выбор</param>
        /// <param name="searchDictionary">параметры фильтрации</param>
        /// <param name="searchTypeDictionary">параметры типов полей фильтра</param>
        /// <param name="sortString">параметры сортировки</param>
        /// <param name="count">кол-во записей</param>
        /// <returns></returns>
        public List<EquipmentMarkView> GetWithPaging(Inspectorate inspectorate, EquipmentMarkGroup EquipmentMarkGroup, bool onlyActive, bool isMain, bool centralizedEquipmentMarkReference
                                        , int start, int limit
                                        , Dictionary<string, SearchItem> searchDictionary
                                        , Dictionary<string, string> searchTypeDictionary
                                        , string sortString
                                        , out int count)
        {
            // The whole filtered list is loaded before paging. "Name:true" is the sort used when
            // sortString gives none.
            var data = Get(inspectorate, EquipmentMarkGroup, onlyActive, isMain, centralizedEquipmentMarkReference)
                                        .WhereDynamic(searchDictionary, searchTypeDictionary)
                                        .OrderDynamic(sortString, "Name:true")
                                        .ToList();
            // count is the total number of matches before paging, for the grid pager.
            count = data.Count;
            // Paging runs in memory. For example, start 20 and limit 10 return items 21–30. A
            // start at or past count gives an empty list.
            return data.Skip(start).Take(limit).ToList();
        }
    }
}
