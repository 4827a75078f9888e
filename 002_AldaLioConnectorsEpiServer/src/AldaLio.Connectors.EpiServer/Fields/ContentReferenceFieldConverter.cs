/*
 * Sends properties whose value type is ContentReference or derived from it to a content-reference
 * field, whose constructor casts them to PropertyContentReference.
 */
using System;
using EPiServer.Core;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class ContentReferenceFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        public bool IsFieldSupported(Type fieldType) => typeof(ContentReference).IsAssignableFrom(fieldType);

        public IField Convert(PropertyData field) => new ContentReferenceField(field);
    }
}
