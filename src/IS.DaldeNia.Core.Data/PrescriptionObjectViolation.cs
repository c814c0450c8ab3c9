namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Equipment named in a order.
    /// </summary>
    public class PrescriptionObjectViolation
    {
        public long Id { get; set; }

        public long Equipment_Id { get; set; }
    }
}
