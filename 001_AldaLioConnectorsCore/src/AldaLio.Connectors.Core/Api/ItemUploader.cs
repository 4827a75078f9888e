/*
 * Uploads a basket item to the translation platform. The item is exported to fields using the
 * preview link generator and field factory, and an HTML preview package is uploaded. The document
 * is then uploaded with the item's language and that package id. Failures of the main upload
 * become connector exceptions, while a failed preview upload is only logged.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Api
{
    public class ItemUploader : IItemUploader
    {
        private readonly ITranslationClientLibrary clientLibrary;
        private readonly IApi2GExceptionMapper exceptionMapper;
        private readonly IPreviewLinkGenerator previewLinkGenerator;
        private readonly IFieldFactory fieldFactory;

        public ItemUploader(IPreviewLinkGenerator previewLinkGenerator, ITranslationClientLibrary clientLibrary, IFieldFactory fieldFactory)
            : this(clientLibrary, new Api2GExceptionMapper(), previewLinkGenerator, fieldFactory)
        {
        }

        internal ItemUploader(
            ITranslationClientLibrary clientLibrary,
            IApi2GExceptionMapper exceptionMapper,
            IPreviewLinkGenerator previewLinkGenerator,
            IFieldFactory fieldFactory)
        {
            this.clientLibrary = clientLibrary;
            this.exceptionMapper = exceptionMapper;
            this.previewLinkGenerator = previewLinkGenerator;
            this.fieldFactory = fieldFactory;
        }

        /// <summary>
        /// Returns an uploaded item carrying the new document id, the descriptions of the exported
        /// fields and the export's word count. Both calls use CancellationToken.None, so the upload
        /// cannot be cancelled from here.
        /// </summary>
        public async Task<IUploadedBasketItem> Upload(INonUploadedBasketItem item)
        {
            try
            {
                var exportBasketItem = item.Export(previewLinkGenerator, fieldFactory);
                var documentLanguage = item.Language.CynevexLanguage;
                var htmlPreviewPackageId = this.UploadHtmlPreview(item.Id);
                var uploadedDocument = await this.clientLibrary.UploadDocument(
                    exportBasketItem,
                    documentLanguage,
                    htmlPreviewPackageId,
                    CancellationToken.None);

                return new UploadedBasketItem(
                    item,
                    uploadedDocument.Id, 
                    exportBasketItem.ExportedFields.Select(d => d.Description),
                    exportBasketItem.WordCount);
            }
            catch (Exception exception)
            {
                 throw this.exceptionMapper.MapToConnectorException(exception);
            }
        }

        /// <summary>
        /// A preview failure is logged and null is returned, so the document upload still goes
        /// ahead with a null package id.
        /// </summary>
        private Id UploadHtmlPreview(Id itemId)
        {
            try
            {
                return this.clientLibrary.UploadHtmlPreview(itemId);
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("An error occurred during uploading the HTML preview package to the AldaLio platform.", e);
                return null;
            }
        }
    }
}
