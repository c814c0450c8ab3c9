using System;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A row of the vwEquipment view; IsChecked is set only by the paged register's SQL.
    /// </summary>
    public class EquipmentView
    {
        public long Id { get; set; }

        public long PersonNumber { get; set; }

        public DateTime? RegistrationDate { get; set; }

        public DateTime? UploadDate { get; set; }

        public DateTime? ArchiveDate { get; set; }

        public int InspectorateCode { get; set; }

        public bool IsChecked { get; set; }
    }
}
