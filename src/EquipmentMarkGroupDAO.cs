/*
 * Turns every mark group row into a flat list of tree nodes carrying Id, ParentId and Name.
 * Building the parent-child nesting from ParentId is left to whoever reads the list.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Equipment;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentMarkGroupDAO : AbstractDAO<EquipmentMarkGroup>
    {
        #region ctor

        public EquipmentMarkGroupDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        #endregion

        #region GetEquipmentMarkGroupTree

        public List<EquipmentMarkGroupTreeNode> GetEquipmentMarkGroupTree()
        {
            List<EquipmentMarkGroupTreeNode> list = new List<EquipmentMarkGroupTreeNode>();
            // ToList loads the whole table in one query before mapping. An empty table yields an
            // empty list, not null.
            foreach (EquipmentMarkGroup item in DbSet.ToList())
            {
                list.Add(new EquipmentMarkGroupTreeNode()
                {
                    Id = item.Id,
                    ParentId = item.ParentId,
                    Name = item.Name
                });
            }
            return list;
        }

        #endregion
    }
}
