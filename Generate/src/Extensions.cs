using System;
using System.Linq;

namespace Generate
{
    #region Extension
    /// <summary>
    /// Extension helpers shared across the converter.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Checking the occurrence of objects in a list
        /// Return true when at least one occurred
        /// </summary>
        public static bool In<T>(this T item, params T[] items)
        {
            // A null array throws, but an empty array just gives false.
            if (items == null)
                throw new ArgumentNullException("items");

            return items.Contains(item);
        }
    }
    #endregion
}
