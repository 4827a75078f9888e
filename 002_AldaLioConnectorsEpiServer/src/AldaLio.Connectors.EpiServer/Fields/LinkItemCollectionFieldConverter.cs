/*
 * Sends properties whose value type is LinkItemCollection or derived from it to the
 * link-collection field; Convert casts, so the property must be a PropertyLinkCollection.
 */
using System;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields
{
    public class LinkItemCollectionFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        public bool IsFieldSupported(Type fieldType) => typeof(LinkItemCollection).IsAssignableFrom(fieldType);

        public IField Convert(PropertyData field) => new LinkItemCollectionField((PropertyLinkCollection) field);
    }
}
