/*
 * Builds Document responses from core items in two situations. Basket items that have not been
 * sent all become notStarted documents with a source path. For the translated items of an
 * assignment, each item's status picks the response subtype. Paths and URLs come from the path
 * resolver, with the source side in the assignment's source language and the target side in its
 * target language. A shared generic step fills the common fields, so each subtype adds only its
 * own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class DocumentMapper : IDocumentMapper
    {
        private readonly IDocumentPathResolver pathResolver;

        public DocumentMapper(IDocumentPathResolver pathResolver)
        {
            this.pathResolver = pathResolver;
        }

        public IReadOnlyCollection<Document> MapDocuments(IEnumerable<ValidBasketItem> basketItems)
        {
            return basketItems.Select(MapUntranslatedDocument).ToList();
        }

        /// <summary>
        /// SourceUrl is left unset here, and the path is resolved from the basket item's own
        /// language and version.
        /// </summary>
        private Document MapUntranslatedDocument(ValidBasketItem validBasketItem)
        {
            return new Document
                   {
                       CynevexId = validBasketItem.ValidatedDocumentId,
                       SourcePath = pathResolver.ResolvePath(validBasketItem.Id, validBasketItem.Language.CmsLanguage, validBasketItem.Version),
                       Status = "notStarted"
                   };
        }

        public IReadOnlyCollection<Document> MapDocuments(IAssignment assignment)
        {
            return assignment.TranslatedItems.Select(i => MapTranslatedDocument(i, assignment)).ToList();
        }

        /// <summary>
        /// WaitingForApiTranslation gives a plain Document, Imported and AwaitingActions give an
        /// ImportedDocument with target links, and both failure states give a FailedDocument with
        /// its error key; any other status throws.
        /// </summary>
        private Document MapTranslatedDocument(ITranslatedItem translatedItem, IAssignment assignment)
        {
            var sourceLanguage = assignment.SourceLanguageMapping.CmsLanguage;
           switch (translatedItem.Status)
            {
                case TranslatedItemStatus.WaitingForApiTranslation:
                    return MapToDocument(new Document(), translatedItem, sourceLanguage);
                case TranslatedItemStatus.Imported:
                case TranslatedItemStatus.AwaitingActions:
                    return MapToImportedDocument(translatedItem, assignment, sourceLanguage);
                case TranslatedItemStatus.ImportFailed:
                case TranslatedItemStatus.ExportFailed:
                    return MapToFailedDocument(translatedItem, sourceLanguage);
                default:
                    throw new ArgumentOutOfRangeException("Status", translatedItem.Status, "Unknown translated item status.");
            }
        }

        /// <summary>
        /// Generic so that callers get back the subtype they passed in and can set its extra fields
        /// without a cast; the source path and URL both resolve the item by SourceItemReferenceId
        /// in the source language.
        /// </summary>
        private TDocument MapToDocument<TDocument>(TDocument document,
                                                   ITranslatedItem translatedItem,
                                                   CultureInfo sourceLanguage) where TDocument : Document
        {
            document.CynevexId = translatedItem.DocumentId;
            document.Status = translatedItem.Status.ToCynevexStatus();
            document.SourcePath = pathResolver.ResolvePath(translatedItem.ItemId, sourceLanguage, translatedItem.SourceItemReferenceId);
            document.SourceUrl = pathResolver.ResolveUrl(translatedItem.ItemId, sourceLanguage, translatedItem.SourceItemReferenceId).ToString();
            return document;
        }

        /// <summary>
        /// Target path and URL point at the imported item, using ImportedItemReferenceId in the
        /// assignment's target language.
        /// </summary>
        private Document MapToImportedDocument(ITranslatedItem translatedItem, IAssignment assignment, CultureInfo sourceLanguage)
        {
            var importedDocument = MapToDocument(new ImportedDocument(), translatedItem, sourceLanguage);
            importedDocument.TargetPath = pathResolver.ResolvePath(translatedItem.ItemId, assignment.TargetLanguageMapping.CmsLanguage, translatedItem.ImportedItemReferenceId);
            importedDocument.TargetUrl = pathResolver.ResolveUrl(translatedItem.ItemId, assignment.TargetLanguageMapping.CmsLanguage, translatedItem.ImportedItemReferenceId).ToString();
            return importedDocument;
        }

        /// <summary>
        /// The item's ErrorMessageKey is copied into ErrorKey as it is.
        /// </summary>
        private Document MapToFailedDocument(ITranslatedItem translatedItem, CultureInfo sourceLanguage)
        {
            var failedDocument = MapToDocument(new FailedDocument(), translatedItem, sourceLanguage);
            failedDocument.ErrorKey = translatedItem.ErrorMessageKey;
            return failedDocument;
        }
    }
}
