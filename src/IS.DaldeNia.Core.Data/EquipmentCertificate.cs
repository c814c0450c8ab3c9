using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A factory's certificate, issued by a certificate centre.
    /// </summary>
    public class EquipmentCertificate
    {
        public long Id { get; set; }

        public bool IsActive { get; set; }

        public virtual EquipmentOriginFactory EquipmentOriginFactory { get; set; }

        public virtual EquipmentCertificateCenter EquipmentCertificateCenter { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
