namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// An inspectorate; code 0 is the shared, central one.
    /// </summary>
    public class Inspectorate
    {
        public long Id { get; set; }

        public int Code { get; set; }
    }
}
