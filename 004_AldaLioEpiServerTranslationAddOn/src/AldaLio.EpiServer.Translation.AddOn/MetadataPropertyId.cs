/*
 * Identifies one metadata property of one page type by pairing a positive page type ID with a
 * non-blank property name. ToString writes the pair as "pageTypeId:name", and Parse reads that
 * form back through the constructor, so both checks run again on parsed values. Equality and
 * hashing use both parts.
 */
using AldaLio.Connectors.Core.Ids;
using System;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class MetadataPropertyId : Id, IEquatable<MetadataPropertyId>
    {
        public int PageTypeId { get; }
        public string MetadataPropertyName { get; }

        public MetadataPropertyId(int pageTypeId,
            string metadataPropertyName)
        {
            if (pageTypeId <= 0)
                throw new ArgumentOutOfRangeException(nameof(pageTypeId), $"Page type ID must be greater than 0 but was {pageTypeId}.");
            if (string.IsNullOrWhiteSpace(metadataPropertyName))
                throw new ArgumentException("Property name cannot be blank.", nameof(metadataPropertyName));
            PageTypeId = pageTypeId;
            MetadataPropertyName = metadataPropertyName;
        }

        public override string ToString()
        {
            return $"{PageTypeId}:{MetadataPropertyName}";
        }

        public static MetadataPropertyId Parse(string value)
        {
            // Splitting "12:PageName" gives "12" and "PageName"; only the first two parts are
            // read, so text after a second colon is dropped, and a value with no colon has no
            // second part and throws.
            var split = value.Split(':');
            var pageTypeId = int.Parse(split[0]);
            var metadatapropertyname = split[1];
            return new MetadataPropertyId(pageTypeId, metadatapropertyname);
        }

        public bool Equals(MetadataPropertyId other)
        {
            // The name is compared ordinally, so "PageName" and "pagename" are different IDs; the
            // hash below uses the same two parts.
            return other != null &&
                   PageTypeId == other.PageTypeId &&
                   MetadataPropertyName.Equals(other.MetadataPropertyName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MetadataPropertyId);
        }

        public override int GetHashCode()
        {
            return Tuple.Create(PageTypeId, MetadataPropertyName).GetHashCode();
        }
    }
}
