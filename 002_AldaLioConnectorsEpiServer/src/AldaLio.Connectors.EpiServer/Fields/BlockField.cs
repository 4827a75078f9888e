/*
 * Turns a block-typed property into a composite field by extracting the block's own properties and
 * passing each back through the shared field converter, so nested properties get their matching
 * field types.
 */
using System.Linq;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class BlockFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        private readonly IPropertyExtractor propertyExtractor;
        private readonly IFieldImporter fieldImporter;
        private readonly IFieldConverter<PropertyData> fieldConverter;

        public BlockFieldConverter(IPropertyExtractor propertyExtractor, IFieldImporter fieldImporter, IFieldConverter<PropertyData> fieldConverter)
        {
            this.propertyExtractor = propertyExtractor;
            this.fieldImporter = fieldImporter;
            this.fieldConverter = fieldConverter;
        }
        
        public bool IsFieldSupported(System.Type fieldType) => typeof(BlockData).IsAssignableFrom(fieldType);
        
        public IField Convert(PropertyData field)
        {
            // The cast throws if the property is not an IPropertyBlock. The Select is deferred, so
            // each child converts only when the sequence is enumerated.
            var blockProperty = (IPropertyBlock) field;
            var blockFields = propertyExtractor.ExtractPropertiesFrom(blockProperty.Block).Select(fieldConverter.Convert);

            return new EpiserverBlockField(blockProperty, blockFields, fieldImporter);
        }
    }
}
