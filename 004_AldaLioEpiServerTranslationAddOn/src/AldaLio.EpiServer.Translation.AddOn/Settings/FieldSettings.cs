/*
 * Holds the page type, block type, field and metadata property IDs to leave out of field exports,
 * each copied into its own list. A null argument yields an empty list through EmptyIfNull, so
 * callers read each list without null checks.
 */
using AldaLio.EpiServer.Translation.AddOn;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Settings
{
    public class FieldSettings
    {
        public List<int> ExcludedPageTypeIds { get; }

        public List<int> ExcludedBlockTypeIds { get; }

        public List<int> ExcludedFieldIds { get; }

        public List<MetadataPropertyId> ExcludedMetadataPropertyIds { get; }

        public FieldSettings(IEnumerable<int> excludedPageTypeIds, IEnumerable<int> excludedBlockTypeIds,
            IEnumerable<int> excludedFieldIds, IEnumerable<MetadataPropertyId> excludedMetadataPropertyIds)
        {
            ExcludedPageTypeIds = excludedPageTypeIds.EmptyIfNull().ToList();
            ExcludedBlockTypeIds = excludedBlockTypeIds.EmptyIfNull().ToList();
            ExcludedFieldIds = excludedFieldIds.EmptyIfNull().ToList();
            ExcludedMetadataPropertyIds = excludedMetadataPropertyIds.EmptyIfNull().ToList();
        }
    }

    static class IEnumerableExtensions
    {
        /// <summary>
        /// Returns the sequence itself when it is not null; the ToList calls in the constructors
        /// make the copies.
        /// </summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }
    }
}
