namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// A value searched for in one grid column.
    /// </summary>
    public class SearchItem
    {
        public string Value { get; set; }
    }
}
