namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Equipment named in a warning.
    /// </summary>
    public class AdmonishmentObjectViolation
    {
        public long Id { get; set; }

        public long Equipment_Id { get; set; }
    }
}
