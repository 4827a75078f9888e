/*
 * Declares the platform client operations used during upload. It reads the per-project document
 * limit, uploads an exported item in one language together with a preview package id, and finds an
 * uploaded document again by its id.
 */
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Ids;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Api
{
    public interface ITranslationClientLibrary
    {
        Task<int> GetMaxDocumentsPerProject();

        Task<IDocument> UploadDocument(
            ExportedItem exportedItem,
            CultureInfo language,
            Id previewPackageId,
            CancellationToken cancellationToken);

        Task<IDocument> FindDocument(int uploadedDocumentId, CancellationToken cancellationToken);

        /// <summary>
        /// Synchronous, unlike the other members, and returns the id that UploadDocument takes as
        /// previewPackageId.
        /// </summary>
        Id UploadHtmlPreview(Id itemId);
    }
}
