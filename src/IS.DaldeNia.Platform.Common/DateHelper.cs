using System;

namespace IS.DaldeNia.Platform.Common
{
    public static class DateHelper
    {
        /// <summary>
        /// Midnight of the day; null stays null.
        /// </summary>
        public static DateTime? StartOfDay(DateTime? date)
        {
            return date.HasValue ? date.Value.Date : (DateTime?)null;
        }

        /// <summary>
        /// The last moment of the day that SQL Server's datetime holds; null stays null.
        /// </summary>
        public static DateTime? EndOfDay(DateTime? date)
        {
            return date.HasValue ? date.Value.Date.AddDays(1).AddMilliseconds(-3) : (DateTime?)null;
        }
    }
}
