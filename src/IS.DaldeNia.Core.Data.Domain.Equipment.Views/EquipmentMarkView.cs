namespace IS.DaldeNia.Core.Data.Domain.Equipment.Views
{
    /// <summary>
    /// A row of the vwEquipmentMark view; Mark is the name of the mark's group, EquipmentCount is
    /// set only when merging marks.
    /// </summary>
    public class EquipmentMarkView
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Mark { get; set; }

        public int InspectorateCodeText { get; set; }

        public int EquipmentCount { get; set; }
    }
}
