namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// A country.
    /// </summary>
    public class Country
    {
        public long Id { get; set; }
    }
}
