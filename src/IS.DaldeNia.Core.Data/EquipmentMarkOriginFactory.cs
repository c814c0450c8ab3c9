namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Links a mark to a factory that makes it; one link per mark is the default.
    /// </summary>
    public class EquipmentMarkOriginFactory
    {
        public long Id { get; set; }

        public bool IsDefault { get; set; }

        public virtual EquipmentMark EquipmentMark { get; set; }

        public virtual EquipmentOriginFactory EquipmentOriginFactory { get; set; }
    }
}
