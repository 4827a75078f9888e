/*
 * Wraps a block property as one field whose word count, blankness and related item ids are totals
 * over the converted fields inside the block. Export passes the block's own name down as the
 * parent name for those inner fields. It then joins their descriptions into one block description
 * and their frames into one list. Import hands HandleImport two delegates. One routes the nested
 * descriptions and delivered frames through the field importer to the inner fields. The other
 * copies the whole source block value and leaves the frames unused.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using System.Collections.Generic;
    using System.Linq;
    using Connectors.Core;
    using Connectors.Core.Exceptions;
    using Connectors.Core.Fields;
    using Connectors.Core.Ids;
    using EPiServer.Core;
    using EPiServer.SpecializedProperties;

    internal class EpiserverBlockField : IEpiserverField
    {
        private readonly IPropertyBlock block;
        private readonly IReadOnlyCollection<IField> blockProperties;
        private readonly IFieldImporter fieldImporter;

        public EpiserverBlockField(IPropertyBlock block, IEnumerable<IField> blockProperties, IFieldImporter fieldImporter)
        {
            this.block = block;
            this.blockProperties = blockProperties.ReadOnly();
            this.fieldImporter = fieldImporter;
        }

        public Id Id => new IntId(this.PropertyData.PropertyDefinitionID);

        public bool IsExportable { get; } = true;

        /// <summary>
        /// The block must also be a PropertyData, or this cast throws InvalidCastException in Id,
        /// Name, IsRequired and the copy path of Import.
        /// </summary>
        private PropertyData PropertyData => (PropertyData)this.block;

        public string Name => this.PropertyData.Name;

        /// <summary>
        /// An empty block sums to 0 words.
        /// </summary>
        public int WordCount => this.blockProperties.Sum(f => f.WordCount);

        /// <summary>
        /// All returns true on an empty collection, so a block with no inner fields counts as
        /// blank.
        /// </summary>
        public bool IsBlank => this.blockProperties.All(f => f.IsBlank);

        public IReadOnlyCollection<Id> RelatedItemIds => this.blockProperties.SelectMany(p => p.RelatedItemIds).ReadOnly();

        public ExportedField Export(string parentName)
        {
            // ToList enumerates the export once, and both projections below read from it. Inner
            // fields get this block's Name as their parent, not parentName.
            var exportedProperties = this.blockProperties.Export(this.Name).ToList();

            var description = exportedProperties.Select(ep => ep.Description);
            var frames = exportedProperties.SelectMany(ep => ep.ExportedFrames);

            return new ExportedField(new ExportedBlockFieldDescription(this.Id, description), frames.ToArray());
        }

        public IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description, IEnumerable<UniqueFrame> deliveredFrames)
        {
            return this.HandleImport(
                description,
                () =>
                {
                    // A description of any other type cannot carry nested block descriptions, so
                    // it throws instead of importing.
                    if (!(description is ExportedBlockFieldDescription blockPropertyDescription))
                    {
                        throw new ExportedFieldDescriptionTypeMismatchException(this, typeof(ExportedBlockFieldDescription), description);
                    }

                    // SameTypeAs gives the source as an EpiserverBlockField, so its private inner
                    // fields can be paired with this block's inner fields by the importer.
                    var block = sourceField.SameTypeAs(this);
                    var result = this.fieldImporter.ImportFields(block.blockProperties, this.blockProperties, blockPropertyDescription.BlockPropertyDescriptions, deliveredFrames);
                    // Only frames the inner fields did not use are returned, and the caller passes
                    // those on.
                    return result.RemainingFrames;
                },
                () =>
                {
                    var sourceBlockField = sourceField.SameTypeAs(this);
                    // The whole value is copied and no frame is consumed, so every delivered frame
                    // is returned.
                    sourceBlockField.PropertyData.CopyValueTo(this.PropertyData);
                    return deliveredFrames;
                });
        }

        public bool IsRequired => this.PropertyData.IsRequired;
    }
}
