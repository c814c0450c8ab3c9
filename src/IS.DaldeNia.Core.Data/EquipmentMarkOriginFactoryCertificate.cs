namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Links a certificate to a mark-factory link.
    /// </summary>
    public class EquipmentMarkOriginFactoryCertificate
    {
        public long Id { get; set; }

        public virtual EquipmentCertificate EquipmentCertificate { get; set; }

        public virtual EquipmentMarkOriginFactory EquipmentMarkOriginFactory { get; set; }
    }
}
