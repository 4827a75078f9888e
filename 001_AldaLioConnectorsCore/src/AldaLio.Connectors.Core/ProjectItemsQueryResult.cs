/*
 * Pairs a set of items with a total count passed in separately, so the count can exceed the set's
 * size. A helper also strips colon-separated prefixes from legacy ids.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core
{
    public class ProjectItemsQueryResult
    {
        public ISet<IItem> Items { get; }
        public int TotalCount { get; }

        public ProjectItemsQueryResult(ISet<IItem> items, int totalCount)
        {
            Items = items;
            TotalCount = totalCount;
        }
    }

    public static class LegacyIdSanitizer
    {
        public static string Sanitize(string legacyId)
        {
            // Null, empty or whitespace-only ids throw ArgumentException.
            if (string.IsNullOrWhiteSpace(legacyId))
                throw new System.ArgumentException("An empty LegacyId has been passed.");
            // "a:b:42" gives "42"; text without a colon is returned whole.
            return legacyId.Split(':').Last();
        }
    }
}
