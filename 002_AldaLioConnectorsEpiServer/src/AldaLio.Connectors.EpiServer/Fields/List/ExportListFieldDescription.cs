/*
 * Describes an exported list field as its field id plus one description per list element. Import
 * uses these descriptions to match delivered frames back to elements.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System.Collections.Generic;
    using Connectors.Core;
    using Connectors.Core.Fields;
    using Connectors.Core.Ids;

    public class ExportedListFieldDescription : ExportedFieldDescription
    {
        public ExportedListFieldDescription(Id fieldId, IEnumerable<IExportedListElementDescription> listElementDescriptions)
            : base(fieldId)
        {
            this.ListElementDescriptions = listElementDescriptions.ReadOnly();
        }

        public IReadOnlyCollection<IExportedListElementDescription> ListElementDescriptions { get; }
    }
}
