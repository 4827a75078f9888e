/*
 * Wraps a property as a plain text single-value field. Reads go through a PlainText built from the
 * value's ToString. Export HTML-encodes that text, and import HTML-decodes delivered text back
 * into the property value. Subclasses reuse PropertyData and override the id, the frame comment or
 * ImportText.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using Connectors.Core;
    using Connectors.Core.Fields;
    using Connectors.Core.Ids;
    using EPiServer.Core;

    internal class EpiserverPlainTextField : SingleValueField, IEpiserverField
    {
        public EpiserverPlainTextField(PropertyData propertyData)
        {
            this.PropertyData = propertyData;
        }

        /// <summary>
        /// Protected so metadata and URL segment subclasses can read and write the same property.
        /// </summary>
        protected PropertyData PropertyData { get; }

        public override Id Id => new IntId(this.PropertyData.PropertyDefinitionID);

        public override string Name => this.PropertyData.Name;

        public override int WordCount => this.Value.WordCount;

        /// <summary>
        /// Built anew on each access, so it always reflects the current property value. A null
        /// value passes null into PlainText.
        /// </summary>
        private PlainText Value => new PlainText(this.PropertyData.Value?.ToString());

        public override bool IsBlank => this.Value.IsBlank;

        protected override string ExportText()
        {
            // Encoding here pairs with the HtmlDecode in ImportText, so text makes the round trip
            // unchanged.
            return this.Value.HtmlEncode();
        }

        protected override void CopySourceValue(IField sourceField)
        {
            var sourcePlainTextField = sourceField.SameTypeAs(this);
            // The whole value is copied from the source property without any text conversion.
            sourcePlainTextField.PropertyData.CopyValueTo(this.PropertyData);
        }

        protected override void ImportText(string text)
        {
            this.PropertyData.Value = PlainText.HtmlDecode(text).Value;
        }

        public bool IsRequired => this.PropertyData.IsRequired;
    }
}
