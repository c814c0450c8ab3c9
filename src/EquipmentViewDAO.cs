/*
 * Serves the equipment register from the vwEquipment view. The overridden properties give the base
 * register DAO the register name, the view and the RegistrationDate sort order. Deletion is handed
 * to EquipmentDAO so its usage checks apply. The two query methods run raw SQL through the unit of
 * work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentViewDAO : AbstractRegisterDAO<EquipmentView>
    {
        #region ctor

        public EquipmentViewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        #endregion

        #region Property
        protected override string registerName
        {
            get { return LogReportConsts.RegisterEquipment; }
        }
        protected override string viewName
        {
            get { return  "vwEquipment"; }
        }

        protected override string orderBy
        {
            get { return "RegistrationDate";}
        }

        #endregion

        public override void DeleteAndCommit(long id)
        {
            EquipmentDAO dao = new EquipmentDAO(_unitOfWork);
            dao.DeleteAndCommit(id);
        }

        public List<EquipmentView> Get(long personNumber, bool isArchive)
        {
            // Only the date part is kept, so the comparison is against midnight today.
            DateTime today = DateTime.Now.Date;
            // A null ArchiveDate is treated as 20990101, so records never archived always fall in
            // the current list. With isArchive true, rows archived on or before today are
            // returned; otherwise, rows archived after today or never archived are returned. For
            // example, a record archived yesterday is in the archive list, and one archived
            // tomorrow is still current.
            if (isArchive)
            {
                return _unitOfWork.ExecuteQuery<EquipmentView>("SELECT * FROM vwEquipment WHERE PersonNumber = {0} AND ISNULL(ArchiveDate,'20990101') <= {1}", personNumber, today).ToList();
            }
            else
            {
                return _unitOfWork.ExecuteQuery<EquipmentView>("SELECT * FROM vwEquipment WHERE PersonNumber = {0} AND ISNULL(ArchiveDate,'20990101') > {1}", personNumber, today).ToList();
            }
        }

        /// <summary>
        /// Поиск АТО
        /// </summary>
        public List<EquipmentView> GetEquipmentSearch(DateTime? startDate, DateTime? endDate, Inspectorate insp, int selectType, DateTime? startDateDereg, DateTime? endDateDereg)
        {
            object[] param;
            // SqlQueryCreater builds the SQL text and fills param through the out argument. Both
            // are passed together to ExecuteQuery, so the placeholders and values come from the
            // same builder call.
            string Sql = SqlQueryCreater.BuildEquipmentSqlQuery(insp, selectType, startDate, endDate, startDateDereg, endDateDereg, out param);

            return _unitOfWork.ExecuteQuery<EquipmentView>(Sql, param).ToList();
        }
    }
}
