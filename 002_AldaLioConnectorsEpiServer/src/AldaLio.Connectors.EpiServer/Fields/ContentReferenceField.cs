/*
 * Wraps a single content-reference property as a field that is never exported. It contributes at
 * most one related-item id and, on import, copies the source reference value into this property.
 * Blankness and the related id both depend on whether the property value is null.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.Data.Entity;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class ContentReferenceField : IEpiserverField
    {
        private readonly PropertyContentReference property;

        public ContentReferenceField(PropertyData property)
        {
            // The cast throws InvalidCastException for any other property type.
            this.property = (PropertyContentReference) property;
        }
        
        public Id Id => new IntId(property.PropertyDefinitionID);
        
        public string Name => property.Name;

        public int WordCount { get; }

        public bool IsBlank => property.IsNull;
        
        public IReadOnlyCollection<Id> RelatedItemIds => GetContentReferenceIds().ToList();

        public bool IsExportable { get; } = false;

        public bool IsRequired => property.IsRequired;

        public ExportedField Export(string parentName) => throw new AttemptedToExportNonExportableField(this);

        public IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description, IEnumerable<UniqueFrame> deliveredFrames)
        {
            var source = sourceField.SameTypeAs<ContentReferenceField>(this);
            source.property.CopyValueTo(property);

            return deliveredFrames;
        }

        /// <summary>
        /// Yields nothing for a null value and one id otherwise, so RelatedItemIds has zero or one
        /// entry.
        /// </summary>
        private IEnumerable<ContentReferenceId> GetContentReferenceIds()
        {
            if (!property.IsNull)
            {
                yield return new ContentReferenceId((ContentReference) property.Value);
            }
        }
    }
}
