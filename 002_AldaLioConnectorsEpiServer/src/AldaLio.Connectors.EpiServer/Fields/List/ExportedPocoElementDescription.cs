/*
 * Records where an object element sat in the list and the description of each inner field, so
 * import can rebuild it.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System.Collections.Generic;
    using Connectors.Core;
    using Connectors.Core.Fields;

    public class ExportedPocoElementDescription : IExportedListElementDescription
    {
        public ExportedPocoElementDescription(int index, IEnumerable<ExportedFieldDescription> fieldDescriptions)
        {
            this.Index = index;
            this.FieldDescriptions = fieldDescriptions.ReadOnly();
        }

        /// <summary>
        /// The position of the element in the list, zero-based as given by the exporting element.
        /// </summary>
        public int Index { get; }

        public IReadOnlyCollection<ExportedFieldDescription> FieldDescriptions { get; }
    }
}
