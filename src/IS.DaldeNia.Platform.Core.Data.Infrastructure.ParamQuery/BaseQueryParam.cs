namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// Parameter of GetAllQueryMain.
    /// </summary>
    public class BaseQueryParam
    {
        public long? inspectorate_Id { get; set; }
    }
}
