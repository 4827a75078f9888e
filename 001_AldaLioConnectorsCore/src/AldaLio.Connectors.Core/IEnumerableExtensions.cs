/*
 * Copies a sequence into a list once, so callers get a fixed snapshot exposed only as read-only.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core
{
    public static class IEnumerableExtensions
    {
        public static IReadOnlyCollection<T> ReadOnly<T>(this IEnumerable<T> source)
        {
            return source.ToList().AsReadOnly();
        }
    }
}
