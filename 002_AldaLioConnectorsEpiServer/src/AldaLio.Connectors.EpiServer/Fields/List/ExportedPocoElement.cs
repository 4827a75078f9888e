/*
 * Export result for one object-valued list element. It holds the element's index and the exported
 * fields of its inner properties. It produces a combined description and a flat frame list from
 * them.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System.Collections.Generic;
    using System.Linq;
    using Connectors.Core;
    using Connectors.Core.Fields;

    internal class ExportedPocoElement : IExportedListElement
    {
        private readonly int index;
        private readonly IReadOnlyCollection<ExportedField> exportedFields;

        public ExportedPocoElement(int index, IEnumerable<ExportedField> exportedFields)
        {
            this.index = index;
            this.exportedFields = exportedFields.ReadOnly();
        }

        /// <summary>
        /// A new description is built on each access from the index and each inner field's
        /// description, in field order.
        /// </summary>
        public IExportedListElementDescription Description => new ExportedPocoElementDescription(this.index, this.exportedFields.Select(f => f.Description));

        /// <summary>
        /// The frames of all inner fields are joined in field order.
        /// </summary>
        public IReadOnlyCollection<UniqueFrame> ExportedFrames => this.exportedFields.SelectMany(f => f.ExportedFrames).ReadOnly();
    }
}
