using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IS.DaldeNia.Platform.Common.ExtensionMethods;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.DAL.Common
{
    /// <summary>
    /// Search and sort of the web grids; keys are property paths such as EquipmentMark.Name.
    /// </summary>
    public static class GridExtensions
    {
        /// <summary>
        /// Keeps the items whose property matches each non-empty search value: text of type
        /// "string" (or of no type) contains it, ignoring case; other types equal it.
        /// </summary>
        public static IEnumerable<T> WhereDynamic<T>(this IEnumerable<T> source, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            foreach (var search in searchBy.Where(x => !string.IsNullOrEmpty(x.Value.Value)))
            {
                string type;
                searchByType.TryGetValue(search.Key, out type);
                string text = search.Value.Value;
                source = source.Where(item => Matches(item.GetPropertyValue(search.Key), text, type));
            }
            return source;
        }

        /// <summary>
        /// Sorts by "Path:asc" pairs separated by commas, asc being true for ascending; uses
        /// defaultSortBy when sortString is empty.
        /// </summary>
        public static IEnumerable<T> OrderDynamic<T>(this IEnumerable<T> source, string sortString, string defaultSortBy)
        {
            string sort = string.IsNullOrWhiteSpace(sortString) ? defaultSortBy : sortString;
            IOrderedEnumerable<T> ordered = null;
            foreach (string pair in sort.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(':');
                string path = parts[0].Trim();
                bool ascending = parts.Length < 2 || bool.Parse(parts[1].Trim());
                Func<T, object> key = item => item.GetPropertyValue(path);
                if (ordered == null)
                    ordered = ascending ? source.OrderBy(key) : source.OrderByDescending(key);
                else
                    ordered = ascending ? ordered.ThenBy(key) : ordered.ThenByDescending(key);
            }
            return ordered ?? source;
        }

        private static bool Matches(object value, string text, string type)
        {
            if (value == null)
                return false;
            if (string.IsNullOrEmpty(type) || type == "string")
                return value.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            return value.Equals(Convert.ChangeType(text, value.GetType(), CultureInfo.InvariantCulture));
        }
    }
}
