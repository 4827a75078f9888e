/*
 * Export description for a link-collection field, holding one link description per exported link.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields
{
    public class ExportedLinkItemCollectionFieldDescription : ExportedFieldDescription
    {
        public IReadOnlyCollection<ExportedLinkDescription> ExportedLinkDescriptions { get; }

        public ExportedLinkItemCollectionFieldDescription(Id fieldId, IReadOnlyCollection<ExportedLinkDescription> exportedLinkDescriptions) : base(fieldId)
        {
            // The collection is kept by reference, not copied. Export passes in a list that fills
            // only after this constructor runs.
            ExportedLinkDescriptions = exportedLinkDescriptions;
        }
    }
}
