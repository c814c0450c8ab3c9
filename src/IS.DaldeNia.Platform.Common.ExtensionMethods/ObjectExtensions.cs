namespace IS.DaldeNia.Platform.Common.ExtensionMethods
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Reads a property path such as EquipmentMark.Name; null when a step on the way is null.
        /// </summary>
        public static object GetPropertyValue(this object obj, string path)
        {
            foreach (string name in path.Split('.'))
            {
                if (obj == null)
                    return null;
                obj = obj.GetType().GetProperty(name).GetValue(obj);
            }
            return obj;
        }
    }
}
