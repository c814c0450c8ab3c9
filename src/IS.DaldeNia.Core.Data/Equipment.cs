/*
 * Holds one equipment record: the owner's person number, three optional dates and virtual
 * references to inspectorate, mark, mark-factory link, certificate link, inspector, renter and
 * country. UnitOfWork maps these references to <Navigation>_Id columns, and vwEquipment reads the
 * record for the register.
 */
using System;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// An equipment record; vwEquipment reads its owner, dates and inspectorate.
    /// </summary>
    public class Equipment
    {
        public long Id { get; set; }

        public long PersonNumber { get; set; }

        public DateTime? RegistrationDate { get; set; }

        public DateTime? UploadDate { get; set; }

        /// <summary>
        /// The tests count a record as archived only once this date is today or earlier, so null or
        /// a future date leaves it current.
        /// </summary>
        public DateTime? ArchiveDate { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }

        public virtual EquipmentMark EquipmentMark { get; set; }

        public virtual EquipmentMarkOriginFactory EquipmentMarkOriginFactory { get; set; }

        public virtual EquipmentMarkOriginFactoryCertificate EquipmentMarkOriginFactoryCertificate { get; set; }

        public virtual Inspector Inspector { get; set; }

        public virtual EquipmentRenter EquipmentRenter { get; set; }

        public virtual Country Country { get; set; }
    }
}
