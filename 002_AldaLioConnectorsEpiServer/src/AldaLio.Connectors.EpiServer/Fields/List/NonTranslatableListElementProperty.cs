/*
 * Stands for a list-element property that is not translated. It always reports itself blank, and
 * on import it copies the source element's raw value into the target property and passes every
 * delivered frame through unused.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class NonTranslatableListElementProperty : NonTranslatableField
    {
        private readonly ListElementProperty property;

        public NonTranslatableListElementProperty(ListElementProperty property)
        {
            this.property = property;
        }

        public override Id Id => new StringId(property.Name);

        public override string Name => property.Name;

        public override bool IsBlank { get; } = true;

        public override IEnumerable<UniqueFrame> Import(
            IField sourceField, 
            ExportedFieldDescription description, 
            IEnumerable<UniqueFrame> deliveredFrames)
        {
            // The source is taken as this same class so that its private property wrapper can be
            // read.
            var sourceProperty = sourceField.SameTypeAs(this);

            property.Value = sourceProperty.property.Value;

            return deliveredFrames;
        }
    }
}
