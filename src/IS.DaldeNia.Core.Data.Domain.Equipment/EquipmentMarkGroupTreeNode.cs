namespace IS.DaldeNia.Core.Data.Domain.Equipment
{
    /// <summary>
    /// A node of the flat mark group tree.
    /// </summary>
    public class EquipmentMarkGroupTreeNode
    {
        public long Id { get; set; }

        public long? ParentId { get; set; }

        public string Name { get; set; }
    }
}
