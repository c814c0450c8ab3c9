using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment
{
    /// <summary>
    /// Selects origin factories by inspectorate scope; IsSelect keeps inactive ones too.
    /// </summary>
    public class EquipmentOriginFactoryQueryParam : BaseQueryParam
    {
        public int InspectorateCode { get; set; }

        public bool? IsMain { get; set; }

        public bool? CentralizedMarkReference { get; set; }

        public bool? IsSelect { get; set; }
    }
}
