using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A factory that makes equipment.
    /// </summary>
    public class EquipmentOriginFactory
    {
        public long Id { get; set; }

        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
