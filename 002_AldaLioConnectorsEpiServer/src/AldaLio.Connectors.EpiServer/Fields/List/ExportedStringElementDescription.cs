/*
 * Describes a string list element by index and by the Guid of its one frame.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System;
    using System.Collections.Generic;
    using Connectors.Core.Fields;

    public class ExportedStringElementDescription : IExportedListElementDescription
    {
        public ExportedStringElementDescription(int index, Guid frameId)
        {
            this.Index = index;
            this.FrameId = frameId;
        }

        /// <summary>
        /// A string element has no inner fields, so this is always an empty array and never null.
        /// </summary>
        public IReadOnlyCollection<ExportedFieldDescription> FieldDescriptions { get; } = new ExportedFieldDescription[] { };

        public Guid FrameId { get; }

        public int Index { get; }
    }
}
