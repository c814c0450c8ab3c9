namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Equipment named in a notice.
    /// </summary>
    public class PresentmentObjectViolation
    {
        public long Id { get; set; }

        public long Equipment_Id { get; set; }
    }
}
