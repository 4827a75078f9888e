/*
 * Base for fields whose type no converter handles. As in NonTranslatableField, WordCount is 0,
 * IsExportable is false and RelatedItemIds is empty, while UnderlyingType exposes the platform
 * type that was not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public abstract class UnsupportedField : IField
    {
        public abstract Id Id { get; }
        public abstract string Name { get; }
        public IReadOnlyCollection<Id> RelatedItemIds { get; } = Enumerable.Empty<Id>().ReadOnly();
        public int WordCount { get; }
        public abstract bool IsBlank { get; }
        public abstract Type UnderlyingType { get; }
        public bool IsExportable { get; }

        public ExportedField Export(string parentName)
        {
            // Throws because such fields are never exportable.
            throw new AttemptedToExportNonExportableField(this);
        }

        public abstract IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description,
            IEnumerable<UniqueFrame> deliveredFrames);
    }
}
