/*
 * List element for a plain string. Export HTML-encodes the text into one frame labelled with the
 * list name and a one-based position. Import finds that frame by Guid and decodes it, or keeps the
 * original text when no frame came back.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System.Collections.Generic;
    using System.Linq;
    using Connectors.Core;
    using Connectors.Core.Fields;

    public class StringElement : IListElement
    {
        public StringElement(int index, string value)
        {
            this.Value = value;
            this.Index = index;
        }

        public int Index { get; }

        public bool IsBlank => string.IsNullOrWhiteSpace(this.Value);

        private string Value { get; }

        /// <summary>
        /// A string element has no inner fields, so it always returns an empty array.
        /// </summary>
        public IReadOnlyCollection<IField> Fields => new IField[] { };

        public IExportedListElement Export(string listPropertyName)
        {
            // The label is one-based. For example, index 0 in list "Tags" gives "Tags element 1".
            var frame = new UniqueFrame(new PlainText(this.Value).HtmlEncode(), $"{listPropertyName} element {this.Index + 1}");
            return new ExportedStringElement(this.Index, frame);
        }

        public ImportedListElement Import(IExportedListElementDescription description, IReadOnlyCollection<UniqueFrame> deliveredFrames)
        {
            // A description of another type makes this cast throw InvalidCastException.
            var stringElementDescription = (ExportedStringElementDescription)description;
            // SingleOrDefault throws if two delivered frames share the Guid. When none match, the
            // original value is kept and no frames are reported as used.
            var deliveredFrame = deliveredFrames.SingleOrDefault(x => x.Id == stringElementDescription.FrameId);
            return deliveredFrame == null
                ? new ImportedListElement(this.Value, new List<UniqueFrame>().ReadOnly())
                : new ImportedListElement(PlainText.HtmlDecode(deliveredFrame.Text).Value, new List<UniqueFrame> { deliveredFrame }.ReadOnly());
        }
    }
}
