/*
 * Exposes an XhtmlString property of a list element as a single-value field, identified by
 * property name. Reads use the edit-string form, and import stores a new XhtmlString.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using Connectors.Core.Fields;
    using Connectors.Core.Ids;
    using EPiServer.Core;

    internal class ListElementXhtmlStringProperty : SingleValueField
    {
        private readonly ListElementProperty field;

        public ListElementXhtmlStringProperty(ListElementProperty field)
        {
            this.field = field;
        }

        public override Id Id => new StringId(this.field.Name);

        public override string Name => this.field.Name;

        public override int WordCount => WordCounter.CountWords(this.Value.ToEditString());

        private XhtmlString Value
        {
            // A null or non-XhtmlString value reads as an empty XhtmlString, so IsBlank is true
            // and WordCount counts an empty string.
            get => this.field.Value as XhtmlString ?? new XhtmlString();
            set => this.field.Value = value;
        }

        public override bool IsBlank => string.IsNullOrWhiteSpace(this.Value.ToEditString());

        protected override string ExportText()
        {
            return this.Value.ToEditString();
        }

        protected override void CopySourceValue(IField sourceField)
        {
            var sourceEpiserverField = sourceField.SameTypeAs(this);
            // Assigns the source's XhtmlString reference, or a new empty one when the source has
            // none.
            this.field.Value = sourceEpiserverField.Value;
        }

        protected override void ImportText(string text)
        {
            this.Value = new XhtmlString(text);
        }
    }
}
