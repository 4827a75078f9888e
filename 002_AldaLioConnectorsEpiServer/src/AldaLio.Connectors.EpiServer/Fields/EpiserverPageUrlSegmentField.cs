/*
 * Metadata field for the page URL segment. On import, the delivered text is turned into a segment
 * by the URL segment generator instead of being stored as decoded text.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using EPiServer.Core;

    internal class EpiserverPageUrlSegmentField : EpiserverMetadataField
    {
        private readonly IUrlSegmentGenerator urlSegmentGenerator;

        public EpiserverPageUrlSegmentField(PropertyData propertyData, IUrlSegmentGenerator urlSegmentGenerator)
            : base(propertyData)
        {
            this.urlSegmentGenerator = urlSegmentGenerator;
        }

        protected override void ImportText(string text)
        {
            // The text goes to the generator as delivered, without the HtmlDecode step that the
            // base ImportText applies.
            this.PropertyData.Value = this.urlSegmentGenerator.Generate(text);
        }
    }
}
