/*
 * Declares a content field. It gives its id, name, word count, blank flag, related item ids and
 * whether it can be exported. Export takes the parent's name. Import takes the source field, the
 * matching description and the delivered frames, and returns frames.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public interface IField
    {
        Id Id { get; }

        string Name { get; }

        int WordCount { get; }

        bool IsBlank { get; }

        IReadOnlyCollection<Id> RelatedItemIds { get; }

        bool IsExportable { get; }

        ExportedField Export(string parentName);

        IEnumerable<UniqueFrame> Import(
            IField sourceField,
            ExportedFieldDescription description,
            IEnumerable<UniqueFrame> deliveredFrames);
    }
}
