/*
 * Plain text field for metadata properties. It is identified by property name instead of the
 * numeric definition id, and its frames are labelled as metadata.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using Connectors.Core.Ids;
    using EPiServer.Core;

    internal class EpiserverMetadataField : EpiserverPlainTextField
    {
        public EpiserverMetadataField(PropertyData propertyData)
            : base(propertyData)
        {
        }

        public override Id Id => new StringId(this.PropertyData.Name);

        protected override string GetFrameComment(string parentName)
        {
            // For parent "Home" and field "PageName", this yields "Home" item, "PageName" metadata
            // field, with the names in quotes.
            return $"\"{parentName}\" item, \"{this.Name}\" metadata field";
        }
    }
}
