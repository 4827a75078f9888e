namespace AldaLio.Connectors.Core.Basket
{
    using System.Linq;
    using AldaLio.Connectors.Core.Fields;

    /// <summary>
    /// Represents an item in the basket that has not yet been uploaded to the TMS for analysis.
    /// </summary>
    public class NonUploadedBasketItem : BasketItem, INonUploadedBasketItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NonUploadedBasketItem"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="cmsValidationErrorCode">Validation code.</param>
        /// <param name="isSelected">If set as selected.</param>
        public NonUploadedBasketItem(IItem item, CmsValidationErrorCode cmsValidationErrorCode, bool isSelected)
            : base(item.Id, item.Name, item.Version, item.ParentId, item.TemplateId, cmsValidationErrorCode, item.Language, isSelected, item.CreatedDate, item.ModifiedDate, (item as IBasketItem)?.DbVersion)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NonUploadedBasketItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        /// <param name="parentId">The parentId.</param>
        /// <param name="templateId">The templateId.</param>
        /// <param name="cmsValidationErrorCode">Validation code.</param>
        /// <param name="languageMapping">Connector <see cref="ILanguageMapping"/>.</param>
        /// <param name="isSelected">If set as selected.</param>
        /// <param name="createdDate">Created date.</param>
        /// <param name="modifiedDate">Modified date.</param>
        /// <param name="dbVersion">The database version.</param>
        public NonUploadedBasketItem(Ids.Id id, string name, int version, Ids.Id parentId, Ids.Id templateId, CmsValidationErrorCode cmsValidationErrorCode, Settings.ILanguageMapping languageMapping, bool isSelected, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate, int? dbVersion = null)
            : base(id, name, version, parentId, templateId, cmsValidationErrorCode, languageMapping, isSelected, createdDate, modifiedDate, dbVersion)
        {
        }

        /// <summary>
        /// Exports the instance item.
        /// </summary>
        /// <param name="previewLinkGenerator">The preview link generator.</param>
        /// <param name="fieldFactory">The field factory.</param>
        /// <returns>The <see cref="ExportedItem"/>.</returns>
        public ExportedItem Export(IPreviewLinkGenerator previewLinkGenerator, Fields.IFieldFactory fieldFactory)
        {
            // The same field collection supplies both the exported content and the word total
            // below.
            var fields = fieldFactory.CreateFields(this);

            // The preview link uses the item's CMS language. The item name is passed as the parent
            // name for the field export. The word count is the sum over all fields: 12, 0 and 30
            // give 42.
            return new ExportedItem(
                this.Id,
                this.Name,
                previewLinkGenerator.GenerateFor(this.Id, this.Language.CmsLanguage),
                fields.Export(this.Name),
                fields.Sum(f => f.WordCount));
        }
    }
}
