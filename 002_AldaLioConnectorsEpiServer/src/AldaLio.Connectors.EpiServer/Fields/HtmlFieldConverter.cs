/*
 * Converts XhtmlString-valued properties, other than content areas, into EpiserverHtmlField
 * instances.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using System;
    using Connectors.Core.Fields;
    using EPiServer.Core;
    using EPiServer.SpecializedProperties;

    internal class HtmlFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        public bool IsFieldSupported(Type fieldType)
        {
            // ContentArea derives from XhtmlString, so it is excluded here to leave it to
            // ContentAreaFieldConverter.
            return fieldType != typeof(ContentArea) && typeof(XhtmlString).IsAssignableFrom(fieldType);
        }

        public IField Convert(PropertyData field)
        {
            // A property that passed the type check but is not a PropertyXhtmlString makes this
            // cast throw InvalidCastException.
            return new EpiserverHtmlField((PropertyXhtmlString)field);
        }
    }
}
