/*
 * Wraps an XHTML string property as a single-value field. Word count, blankness and export all
 * read the edit-string form of the property's XhtmlString. Import replaces that value with a new
 * XhtmlString built from the delivered text. Related item ids come from content fragments embedded
 * in the HTML.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using System.Collections.Generic;
    using System.Linq;
    using Connectors.Core;
    using Connectors.Core.Fields;
    using Connectors.Core.Ids;
    using EPiServer.Core;
    using EPiServer.Core.Html.StringParsing;
    using EPiServer.SpecializedProperties;

    internal class EpiserverHtmlField : SingleValueField, IEpiserverField
    {
        private readonly PropertyXhtmlString propertyData;

        public EpiserverHtmlField(PropertyXhtmlString propertyData)
        {
            this.propertyData = propertyData;
        }

        public override Id Id => new IntId(this.propertyData.PropertyDefinitionID);

        public override string Name => this.propertyData.Name;

        public override int WordCount => WordCounter.CountWords(this.UnencodedHtml);

        /// <summary>
        /// A null XhtmlString becomes an empty string, so WordCount counts nothing and IsBlank is
        /// true.
        /// </summary>
        private string UnencodedHtml => this.propertyData.XhtmlString?.ToEditString() ?? string.Empty;

        public override bool IsBlank => string.IsNullOrWhiteSpace(this.UnencodedHtml);

        /// <summary>
        /// Only ContentFragment pieces add an id, one ContentReferenceId per embedded content link.
        /// Plain text and other fragments are skipped.
        /// </summary>
        public override IReadOnlyCollection<Id> RelatedItemIds => this.Fragments.OfType<ContentFragment>().Select(f => new ContentReferenceId(f.ContentLink)).ReadOnly();

        /// <summary>
        /// A missing XhtmlString yields no fragments, so RelatedItemIds is empty, not null.
        /// </summary>
        private IEnumerable<IStringFragment> Fragments => this.propertyData.XhtmlString?.Fragments ?? Enumerable.Empty<IStringFragment>();

        protected override string ExportText()
        {
            return this.UnencodedHtml;
        }

        protected override void CopySourceValue(IField sourceField)
        {
            var sourceHtmlField = sourceField.SameTypeAs(this);
            // The source property's whole value, fragments included, is copied in place of
            // translating text.
            sourceHtmlField.propertyData.CopyValueTo(this.propertyData);
        }

        protected override void ImportText(string text)
        {
            this.propertyData.XhtmlString = new XhtmlString(text);
        }

        public bool IsRequired => this.propertyData.IsRequired;
    }
}
