using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A renter of equipment.
    /// </summary>
    public class EquipmentRenter
    {
        public long Id { get; set; }

        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
