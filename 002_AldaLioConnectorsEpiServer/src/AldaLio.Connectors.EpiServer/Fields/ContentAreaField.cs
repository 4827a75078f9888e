/*
 * Wraps a content-area property as a field that carries references but no text. It reports the
 * linked items as related ids, is never exported, and on import copies the source area as a whole.
 * Reads go through the ContentArea property, which treats a null value as an empty area.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.Data.Entity;
using EPiServer.SpecializedProperties;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class ContentAreaField : IEpiserverField
    {
        private readonly PropertyContentArea property;

        public ContentAreaField(PropertyContentArea property)
        {
            this.property = property;
        }

        public Id Id => new IntId(property.PropertyDefinitionID);

        public string Name => property.Name;

        public int WordCount { get; }

        /// <summary>
        /// Blank when no item has a non-empty link, so an area whose only items point at
        /// EmptyReference counts as blank.
        /// </summary>
        public bool IsBlank => !RelatedItemIds.Any();

        /// <summary>
        /// Example: three items, one of them linking to EmptyReference, yield two ids.
        /// </summary>
        public IReadOnlyCollection<Id> RelatedItemIds => NonEmptyReferences.Select(r => new ContentReferenceId(r)).ReadOnly();

        public bool IsExportable { get; } = false;

        private IEnumerable<ContentReference> NonEmptyReferences => ContentArea.Items.Where(IsNotEmpty).Select(i => i.ContentLink);

        private ContentArea ContentArea
        {
            get => (ContentArea) property.Value ?? new ContentArea();
            set => property.Value = value;
        }

        private static bool IsNotEmpty(ContentAreaItem i) => i.ContentLink != ContentReference.EmptyReference;

        public ExportedField Export(string parentName) => throw new AttemptedToExportNonExportableField(this);

        public IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description, IEnumerable<UniqueFrame> deliveredFrames)
        {
            var source = sourceField.SameTypeAs<ContentAreaField>(this);
            // A writable clone is stored so the target does not share the source's area instance.
            // Frames pass through untouched because this field exports none.
            ContentArea = source.ContentArea.CreateWritableClone();

            return deliveredFrames;
        }

        public bool IsRequired => property.IsRequired;
    }
}
