/*
 * Turns Episerver PropertyData into connector fields by giving the base FieldConverter an ordered
 * list of type-specific converters. It also supplies hooks that read a property's value type and
 * its translatability. Other hooks wrap unsupported and non-translatable properties in fallback
 * fields. The block converter receives this converter itself, so properties inside a block are
 * converted by the same rules as top-level ones.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using System.Collections.Generic;
    using Connectors.Core;
    using Connectors.Core.Fields;
    using EPiServer.Core;
    using List;

    internal class EpiserverFieldConverter : FieldConverter<PropertyData>
    {
        public EpiserverFieldConverter(
            IPropertyExtractor propertyExtractor,
            IFieldImporter fieldImporter,
            IFieldValidator<PropertyData> fieldValidator,
            IListElementFactory listElementFactory,
            IUrlSegmentGenerator urlSegmentGenerator)
            : base(fieldValidator)
        {
            // The converter list is built once from the constructor arguments and then held
            // read-only for the life of this instance.
            this.Converters = this.GetConverters(propertyExtractor, fieldImporter, listElementFactory, urlSegmentGenerator).ReadOnly();
        }

        protected override IReadOnlyCollection<ISupportedFieldConverter<PropertyData>> Converters { get; }

        /// <summary>
        /// The yield order is the order the base class receives. Plain text matches only string,
        /// and HTML leaves out ContentArea, so those two do not claim the content area converter's
        /// type.
        /// </summary>
        private IEnumerable<ISupportedFieldConverter<PropertyData>> GetConverters(
            IPropertyExtractor propertyExtractor,
            IFieldImporter fieldImporter,
            IListElementFactory listElementFactory,
            IUrlSegmentGenerator urlSegmentGenerator)
        {
            yield return new PlainTextFieldConverter(urlSegmentGenerator);
            yield return new HtmlFieldConverter();
            // Passing this lets block properties be converted recursively with the same converter
            // set and validator.
            yield return new BlockFieldConverter(propertyExtractor, fieldImporter, this);
            yield return new ContentAreaFieldConverter();
            yield return new LinkItemCollectionFieldConverter();
            yield return new ListFieldConverter(listElementFactory);
            yield return new ContentReferenceFieldConverter();
        }

        protected override System.Type GetFieldType(PropertyData field)
        {
            // The CLR type of the property's value, such as string or XhtmlString, is what the
            // IsFieldSupported checks are written against.
            return field.PropertyValueType;
        }

        protected override UnsupportedField ConvertToUnsupportedField(PropertyData field)
        {
            return new EpiserverUnsupportedField(field);
        }

        protected override bool IsFieldTranslatable(PropertyData field)
        {
            return field.IsTranslatable();
        }

        protected override NonTranslatableField ConvertToNonTranslatableField(PropertyData field)
        {
            return new EpiserverNonTranslatableField(field);
        }
    }
}
