using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// An equipment mark (model) of a group, owned by an inspectorate.
    /// </summary>
    public class EquipmentMark
    {
        public EquipmentMark()
        {
            EquipmentMarkOriginFactory = new HashSet<EquipmentMarkOriginFactory>();
        }

        public long Id { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }

        public virtual EquipmentMarkGroup EquipmentMarkGroup { get; set; }

        public virtual ICollection<EquipmentMarkOriginFactory> EquipmentMarkOriginFactory { get; set; }

        /// <summary>
        /// The inspectorate's code as text; null when the inspectorate is not loaded.
        /// </summary>
        public string InspectorateCodeText
        {
            get { return Inspectorate == null ? null : Inspectorate.Code.ToString(); }
        }
    }
}
