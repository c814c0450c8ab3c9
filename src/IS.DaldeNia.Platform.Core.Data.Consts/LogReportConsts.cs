namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    /// <summary>
    /// Names of the registers in the log of reports.
    /// </summary>
    public static class LogReportConsts
    {
        public const string RegisterEquipment = "RegisterEquipment";
    }
}
