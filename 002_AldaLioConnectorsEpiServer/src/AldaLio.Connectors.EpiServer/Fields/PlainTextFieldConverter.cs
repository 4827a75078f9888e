/*
 * Converts string-valued properties into plain text fields. Metadata properties become metadata
 * fields, and the page URL segment gets its own field type.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using System;
    using Connectors.Core.Fields;
    using EPiServer.Core;

    internal class PlainTextFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        private readonly IUrlSegmentGenerator urlSegmentGenerator;

        public PlainTextFieldConverter(IUrlSegmentGenerator urlSegmentGenerator)
        {
            this.urlSegmentGenerator = urlSegmentGenerator;
        }

        /// <summary>
        /// Matching is on the exact type, so only properties whose value type is string are handled
        /// here.
        /// </summary>
        public bool IsFieldSupported(Type fieldType) => fieldType == typeof(string);

        public IField Convert(PropertyData field)
        {
            if (field.IsMetaData)
            {
                // string.Equals is ordinal and case-sensitive, so only the exact name
                // "PageURLSegment" gets the URL segment field.
                return field.Name.Equals("PageURLSegment")
                    ? (IField)new EpiserverPageUrlSegmentField(field, this.urlSegmentGenerator)
                    : new EpiserverMetadataField(field);
            }

            return new EpiserverPlainTextField(field);
        }
    }
}
