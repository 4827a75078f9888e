/*
 * Handles properties whose value type is ContentArea or derived from it; Convert casts, so the
 * property must be a PropertyContentArea.
 */
using System;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class ContentAreaFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        public bool IsFieldSupported(Type fieldType) => typeof(ContentArea).IsAssignableFrom(fieldType);

        public IField Convert(PropertyData field) => new ContentAreaField((PropertyContentArea) field);
    }
}
