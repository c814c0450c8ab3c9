namespace IS.DaldeNia.DAL.Equipment
{
    using System;
    using IS.DaldeNia.Core.Data;
    using Platform.Core.Data;
    using Platform.Common;

    public class SqlQueryCreater
    {
        /// <summary>
        /// создает sql запрос для выборки СИ на сервере с учетом параметров поиска и переданными параметрами
        /// </summary>
        /// <param name="insp"></param>
        /// <param name="selectType"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="startDateDereg"></param>
        /// <param name="endDateDereg"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string BuildEquipmentSqlQuery(Inspectorate insp, int selectType,
            DateTime? startDate, DateTime? endDate,
           DateTime? startDateDereg, DateTime? endDateDereg, out object[] parameters)
        {
            // Placeholder positions are fixed: {0} and {1} are the upload range, {2} and {3} the
            // deregistration range, {4} today. All five are always passed, even when the SQL uses
            // only some of them.
            parameters = new object[] {
                DateHelper.StartOfDay(startDate),
                DateHelper.EndOfDay(endDate),
                DateHelper.StartOfDay(startDateDereg),
                DateHelper.EndOfDay(endDateDereg),
                DateTime.Now.Date
                };

            // ID>0 lets every added condition start with AND.
            string sqlQuery = "SELECT * FROM vwEquipment WHERE ID>0 ";

            if (insp != null)
            {
                // Code is a number appended directly into the SQL text.
                sqlQuery += " AND InspectorateCode=" + insp.Code.ToString();
            }

            // все СИ на закладке 'СИ Инспекции'
            // установленные в течении выбранного периода
            if (selectType == 0) //СИ
            {
                sqlQuery += " AND UploadDate between {0} AND {1}";
            }

            // все действующие СИ на закладке 'СИ Инспекции'
            else if (selectType == 1) //действующие СИ
            {
                sqlQuery += " AND UploadDate between {0} AND {1}";

                sqlQuery += " AND ISNULL(ArchiveDate,'20990101') > {4} ";
            }
            //снятые с учета в течении выбранного периода
            else if (selectType == 2) //архив
            {
                sqlQuery += " AND ISNULL(ArchiveDate,'20990101') <= {4} ";

                // Here a null ArchiveDate is read as 19000101. Together with the 20990101 check
                // above, this keeps rows without an archive date out of the archive selection.
                sqlQuery += " AND ISNULL(ArchiveDate,'19000101') between {2} AND {3} ";

                sqlQuery += " AND UploadDate between  {0} AND {1}";
            }
            return sqlQuery;
        }
    }
}
