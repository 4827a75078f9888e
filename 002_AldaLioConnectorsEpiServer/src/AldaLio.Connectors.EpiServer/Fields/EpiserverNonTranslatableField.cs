/*
 * Adapts a property that needs no translation to the shared non-translatable field base, and
 * copies its value from the source on import. Metadata properties are identified by name and
 * others by definition id. Only metadata named in the translatable list is copied; other metadata
 * keeps the target's own value.
 */
using System;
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
    internal class EpiserverNonTranslatableField : NonTranslatableField, IEpiserverField
    {
        private readonly PropertyData property;

        public EpiserverNonTranslatableField(PropertyData property)
        {
            this.property = property;
        }

        public override Id Id
        {
            get
            {
                if (property.IsMetaData)
                {
                    return new StringId(property.Name);
                }

                return new IntId(property.PropertyDefinitionID);
            }
        }

        public override string Name => property.Name;

        public override bool IsBlank => property.IsNull;

        public override IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description, IEnumerable<UniqueFrame> deliveredFrames)
        {
            var source = sourceField.SameTypeAs<EpiserverNonTranslatableField>(this);

            // Example: a non-metadata property is copied, and a metadata property listed in
            // TranslatableMetadataProperties.All is copied. Any other metadata property is left
            // unchanged.
            if (!property.IsMetaData || IsTranslatableMetadata)
            {
                source.property.CopyValueTo(property);
            }

            return deliveredFrames;
        }

        public bool IsRequired => property.IsRequired;

        private bool IsTranslatableMetadata => (property.IsMetaData && TranslatableMetadataProperties.All.Contains(property.Name));
    }
}
