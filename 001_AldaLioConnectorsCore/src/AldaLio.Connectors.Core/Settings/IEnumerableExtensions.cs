/*
 * Replaces a null sequence with an empty one and returns any other sequence unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Settings
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source != null ? source : Enumerable.Empty<T>();
        }
    }
}
