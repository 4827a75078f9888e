namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System.Collections.Generic;
    using Connectors.Core;
    using Connectors.Core.Fields;

    /// <summary>
    /// Export result for a string list element: its index and the single frame that carries its
    /// text.
    /// </summary>
    internal class ExportedStringElement : IExportedListElement
    {
        private readonly int index;
        private readonly UniqueFrame frame;

        public ExportedStringElement(int index, UniqueFrame frame)
        {
            this.index = index;
            this.frame = frame;
        }

        /// <summary>
        /// The frame's Id goes into the description, and StringElement.Import uses it to find the
        /// translated frame.
        /// </summary>
        public IExportedListElementDescription Description => new ExportedStringElementDescription(this.index, this.frame.Id);

        /// <summary>
        /// A string element always exports exactly one frame.
        /// </summary>
        public IReadOnlyCollection<UniqueFrame> ExportedFrames => new List<UniqueFrame> { this.frame }.ReadOnly();
    }
}
