namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// An inspector.
    /// </summary>
    public class Inspector
    {
        public long Id { get; set; }
    }
}
