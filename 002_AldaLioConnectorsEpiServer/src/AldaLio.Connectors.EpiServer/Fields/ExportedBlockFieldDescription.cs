/*
 * Export description for a block field. It pairs the block's field id with the descriptions of its
 * child fields, which are kept as a read-only collection.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class ExportedBlockFieldDescription : ExportedFieldDescription
    {
        public IReadOnlyCollection<ExportedFieldDescription> BlockPropertyDescriptions { get; }

        public ExportedBlockFieldDescription(Id fieldId, IEnumerable<ExportedFieldDescription> blockPropertyDescriptions) : base(fieldId)
        {
            BlockPropertyDescriptions = blockPropertyDescriptions.ReadOnly();
        }
    }
}
