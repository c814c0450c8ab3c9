using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A centre that issues certificates.
    /// </summary>
    public class EquipmentCertificateCenter
    {
        public long Id { get; set; }

        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
