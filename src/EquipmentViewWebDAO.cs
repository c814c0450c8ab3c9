/*
 * Pages equipment rows from vwEquipment using raw SQL through the unit of work. Each method builds
 * a base SELECT and appends the caller's search text. It runs a COUNT(*) over that for the total,
 * then wraps it with GetPagingWithIndex to fetch one page. The count and page queries share one
 * positional parameter array, and the search method gets its SQL and parameters from
 * SqlQueryCreater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Equipment.Views;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentViewWebDAO: EquipmentViewDAO
    {
        #region Контруктор 
        public EquipmentViewWebDAO(UnitOfWorkBase context)
            : base(context)
        { }
        #endregion

        /// <summary>
        /// сортировка по-умолчанию
        /// </summary>
        protected override string orderBy
        {
            get
            {
                // Id is the default sort key supplied to the base class.
                return "Id"; 
            }
        }

        public List<EquipmentView> GetWithPaging(long personNumber
           , bool isArchive, int start, int limit, string sort
           , string search, out int count
           , List<long> selectedIds = null)
        {
            string sql = "";
            // {0} binds to personNumber and {1} to today's date. A null ArchiveDate is replaced by
            // a fixed literal; archive mode keeps rows dated on or before today, and the other
            // mode keeps rows dated after today.
            if (isArchive)
            {
              sql = @"SELECT * FROM vwEquipment WHERE PersonNumber = {0} AND ISNULL(ArchiveDate,'20990101') <= {1}";
            }
            else {
                sql = @"SELECT * FROM vwEquipment WHERE PersonNumber = {0} AND ISNULL(ArchiveDate,'20990101') > {1}";
            }

            // When ids are selected, the base query is wrapped to add an IsChecked bit column, and
            // the trailing WHERE 1=1 gives the appended search text a clause to extend.
            if (selectedIds != null && selectedIds.Count != 0)
            {
                //выделение цветом в grid
                sql = "SELECT * FROM(SELECT CAST(CASE WHEN Id IN (" + string.Join(",", selectedIds) + ")" +
                    @"THEN 1 ELSE 0 END AS BIT ) AS IsChecked, * FROM(" + sql + ") t) t WHERE 1=1 ";
            }

            if (!string.IsNullOrWhiteSpace(search))
            {
                sql = sql + search;
            }

            // The date is read once, so the count query and the page query compare against the
            // same value.
            var currentDate = DateTime.Now.Date;

            object[] parameters = new object[]
            {
              personNumber, currentDate
            };

            string countSql = @"SELECT COUNT(*) FROM (" + sql + ") t";

            // First reads the single COUNT value, so count covers all filtered rows, not just the
            // returned page.
            count = _unitOfWork.ExecuteQuery<int>(countSql, parameters).First();

            var dataSql = GetPagingWithIndex(sql, start, limit, sort);

            return _unitOfWork.ExecuteQuery<EquipmentView>(dataSql, parameters).ToList();
        }

        public List<EquipmentView> GetEquipmentSearchWithPaging(DateTime? startDate, DateTime? endDate,
            Inspectorate insp, int selectType,
            DateTime? startDateDereg, DateTime? endDateDereg, int start, int limit, string sort,
            string search, out int count)
        {
            object[] parameters;

            // The parameters come back as an out array that matches the placeholders in the
            // returned SQL.
            string sql = SqlQueryCreater.BuildEquipmentSqlQuery(insp, selectType, startDate, endDate, startDateDereg, endDateDereg, out parameters);

            if (!string.IsNullOrWhiteSpace(search))
            {
                sql = sql + search;
            }

            string countSql = @"SELECT COUNT(*) FROM (" + sql + ") t";

            count = _unitOfWork.ExecuteQuery<int>(countSql, parameters).First();

            var dataSql = GetPagingWithIndex(sql, start, limit, sort);

            return _unitOfWork.ExecuteQuery<EquipmentView>(dataSql, parameters).ToList();
        }
    }
}
