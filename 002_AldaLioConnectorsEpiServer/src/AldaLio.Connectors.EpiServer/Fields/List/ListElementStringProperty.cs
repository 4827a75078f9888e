/*
 * Adapts a string property of a list element to a single-value translatable field, identified by
 * the property name. Text is exported HTML-encoded and imported HTML-decoded, and copying from a
 * source field takes over its plain-text value.
 */
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class ListElementStringProperty : SingleValueField
    {
        private readonly ListElementProperty field;

        public ListElementStringProperty(ListElementProperty field)
        {
            this.field = field;
        }

        public override Id Id => new StringId(field.Name);

        public override string Name => field.Name;

        public override int WordCount => Value.WordCount;

        /// <summary>
        /// The untyped value is cast to string, so a value of another type throws on read. Each
        /// read builds a fresh PlainText.
        /// </summary>
        private PlainText Value
        {
            get => new PlainText((string) field.Value);
            set => field.Value = value.Value;
        }

        public override bool IsBlank => Value.IsBlank;

        protected override string ExportText() => Value.HtmlEncode();

        protected override void CopySourceValue(IField sourceField)
        {
            var stringField = sourceField.SameTypeAs(this);
            Value = stringField.Value;
        }

        protected override void ImportText(string text) => Value = PlainText.HtmlDecode(text);
    }
}
