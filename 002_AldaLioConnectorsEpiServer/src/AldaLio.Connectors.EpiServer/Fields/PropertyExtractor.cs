/*
 * Returns every property of a content item as a read-only list. ToList copies the collection, but
 * the PropertyData objects are still the content's own.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using System.Collections.Generic;
    using System.Linq;
    using EPiServer.Core;

    internal class PropertyExtractor : IPropertyExtractor
    {
        public IReadOnlyCollection<PropertyData> ExtractPropertiesFrom(IContentData content)
        {
            return content.Property.ToList().AsReadOnly();
        }
    }
}
