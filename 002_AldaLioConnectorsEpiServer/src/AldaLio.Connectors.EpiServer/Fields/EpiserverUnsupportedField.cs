/*
 * Wraps a property that no dedicated field type handles. It exposes the property's value type and,
 * on import, copies the source value into this property while returning every delivered frame.
 */
using System;
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.Data.Entity;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class EpiserverUnsupportedField : UnsupportedField, IEpiserverField
    {
        private readonly PropertyData property;

        public EpiserverUnsupportedField(PropertyData property)
        {
            this.property = property;
        }

        public override Id Id => new IntId(property.PropertyDefinitionID);

        public override string Name => property.Name;

        public override bool IsBlank => property.IsNull;

        public override Type UnderlyingType => property.PropertyValueType;

        public override IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description, IEnumerable<UniqueFrame> deliveredFrames)
        {
            var source = sourceField.SameTypeAs<EpiserverUnsupportedField>(this);
            // Read-only values are written as a writable clone, so the target and the source do
            // not share one instance.
            source.property.CopyValueTo(property);

            return deliveredFrames;
        }

        public bool IsRequired => property.IsRequired;
    }
}
