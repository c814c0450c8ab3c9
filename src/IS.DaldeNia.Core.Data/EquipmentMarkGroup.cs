/*
 * A group of marks that can nest: ParentId holds the parent's id, and UnitOfWork maps
 * ChildEquipmentMarkGroup onto that same key.
 */
using System.Collections.Generic;

namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A group of marks; groups nest through ParentId.
    /// </summary>
    public class EquipmentMarkGroup
    {
        public EquipmentMarkGroup()
        {
            // An empty set to start with, so children can be added before the group is saved.
            ChildEquipmentMarkGroup = new HashSet<EquipmentMarkGroup>();
        }

        public long Id { get; set; }

        public string Name { get; set; }

        public long? ParentId { get; set; }

        public int? GroupLevel { get; set; }

        public virtual ICollection<EquipmentMarkGroup> ChildEquipmentMarkGroup { get; set; }
    }
}
