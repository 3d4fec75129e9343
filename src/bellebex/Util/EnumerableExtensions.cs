using System.Collections.Generic;

namespace BelleBex.Util
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The texts of the elements, separated by separator.
        /// </summary>
        public static string Join<T>(this IEnumerable<T> source, string separator)
        {
            return string.Join(separator, source);
        }
    }
}
