/*
 * Maps project items to Document entries for assignment responses. Items of a temporary project
 * become notStarted documents that point at their source version. Translated items of a stored
 * assignment are mapped by status. Translating and cancelled items give a plain Document, and
 * imported and reimported items give an ImportedDocument that also points at the target-language
 * version. Error items give a FailedDocument or, when a version was already imported, a
 * ReImportFailedDocument with both sets of paths and the error details. The generic helpers fill
 * the shared fields and return the caller's own subtype, so the caller can set subtype fields
 * afterwards without a cast.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Services.Projects {
    using System;
    using System.Globalization;
    using System.Linq;
    using Basket;
    using Core.Project;
    using Settings;

    public class DocumentMapper : IDocumentMapper {
        private readonly IDocumentPathResolver pathResolver;

        public DocumentMapper(IDocumentPathResolver pathResolver) {
            this.pathResolver = pathResolver;
        }

        public IReadOnlyCollection<Document> MapDocuments(
            IEnumerable<ITemporaryProjectItem> basketItems) {
            // Each item is mapped on its own, and the result keeps the input order.
            return basketItems.Select(this.MapUntranslatedDocument).ToList();
        }

        private Document MapUntranslatedDocument(ITemporaryProjectItem validBasketItem) {
            return new Document {
                CynevexId = validBasketItem.DocumentId,
                SourcePath = this.pathResolver.ResolvePath(
                    validBasketItem.Id,
                    validBasketItem.Language.CmsLanguage,
                    validBasketItem.Version),
                SourceUrl = this.pathResolver.ResolveUrl(
                    validBasketItem.Id,
                    validBasketItem.Language.CmsLanguage,
                    validBasketItem.Version).ToString(),
                Status = "notStarted",
            };
        }

        public IReadOnlyCollection<Document> MapDocuments(IAssignment assignment) {
            return assignment.TranslatedItems.Select(i => this.MapTranslatedDocument(i, assignment)).ToList();
        }

        private Document MapTranslatedDocument(ITranslatedItem translatedItem, IAssignment assignment) {
            var sourceLanguage = assignment.SourceLanguageMapping.CmsLanguage;
            // The checks run in this order: translating, then imported or reimported, then
            // IsError, then cancelled. Any status left over throws ArgumentOutOfRangeException.
            if (translatedItem.Status == TranslatedItemStatus.Translating) {
                return this.MapToDocument(new Document(), translatedItem, sourceLanguage);
            } else if (translatedItem.Status == TranslatedItemStatus.Imported ||
                       translatedItem.Status == TranslatedItemStatus.ReImported) {
                return this.MapToImportedDocument(
                    new ImportedDocument(), translatedItem, assignment, sourceLanguage);
            } else if (translatedItem.Status.IsError) {
                return MapToFailedDocument(translatedItem, assignment, sourceLanguage);
            } else if (translatedItem.Status == TranslatedItemStatus.TranslationCancelled) {
                return this.MapToDocument(new Document(), translatedItem, sourceLanguage);
            } else {
                throw new ArgumentOutOfRangeException("Status", translatedItem.Status,  "Unknown translated item status.");
            }
        }

        private Document MapToFailedDocument(ITranslatedItem translatedItem, IAssignment assignment, CultureInfo sourceLanguage ) {
            // With no ImportedItemVersion there is no target version to resolve, so the document
            // carries only source fields. Otherwise the path and URL of that imported version are
            // filled in as well.
            if (translatedItem.ImportedItemVersion == null) {
                return MapToFailedDocument(translatedItem, sourceLanguage);
            }
            return MapToReImportFailedDocument(translatedItem, assignment, sourceLanguage);
        }

        private FailedDocument MapToFailedDocument(ITranslatedItem translatedItem, CultureInfo sourceLanguage) {
            // The cast throws InvalidCastException if an error status is not an
            // ExceptionTranslatedItemStatus.
            var status = (ExceptionTranslatedItemStatus) translatedItem.Status;
            var exceptionItem = this.MapToDocument(new FailedDocument(), translatedItem, sourceLanguage);

            exceptionItem.ErrorMessage = status.ErrorMessage;
            exceptionItem.ExceptionInfo = status.ExceptionInfo;

            return exceptionItem;
        }

        private TDocument MapToDocument<TDocument>(
            TDocument document,
            ITranslatedItem translatedItem,
            CultureInfo sourceLanguage) where TDocument : Document {

            document.CynevexId = translatedItem.DocumentId;
            document.Status = translatedItem.Status.ToCynevexStatus();
            // Source fields use the assignment's source language and the item's SourceItemVersion,
            // so they point at the source item's version, not at the imported one.
            document.SourcePath = this.pathResolver.ResolvePath(
                translatedItem.ItemId, sourceLanguage, translatedItem.SourceItemVersion);
            document.SourceUrl = this.pathResolver.ResolveUrl(
                translatedItem.ItemId, sourceLanguage, translatedItem.SourceItemVersion)?.ToString();
            return document;
        }

        private TDocument MapToImportedDocument<TDocument>(
            TDocument importedDocument,
            ITranslatedItem translatedItem,
            IAssignment assignment,
            CultureInfo sourceLanguage) where TDocument : ImportedDocument {

            // Source fields are filled first by MapToDocument; the target fields then use the
            // assignment's target language and ImportedItemVersion.
            var document = this.MapToDocument(importedDocument, translatedItem, sourceLanguage);
            document.TargetPath = this.pathResolver.ResolvePath(
                translatedItem.ItemId,
                assignment.TargetLanguageMapping.CmsLanguage,
                translatedItem.ImportedItemVersion);
            document.TargetUrl = this.pathResolver.ResolveUrl(
                translatedItem.ItemId,
                assignment.TargetLanguageMapping.CmsLanguage,
                translatedItem.ImportedItemVersion)?.ToString();
            return document;
        }

        private ReImportFailedDocument MapToReImportFailedDocument(
            ITranslatedItem translatedItem,
            IAssignment assignment,
            CultureInfo sourceLanguage) {

            // Does the same cast and error copying as the failed case, but on top of an imported
            // document so the target path and URL are kept.
            var status = (ExceptionTranslatedItemStatus) translatedItem.Status;
            var exceptionItem =
                this.MapToImportedDocument(
                    new ReImportFailedDocument(),
                    translatedItem,
                    assignment,
                    sourceLanguage);

            exceptionItem.ErrorMessage = status.ErrorMessage;
            exceptionItem.ExceptionInfo = status.ExceptionInfo;

            return exceptionItem;
        }
    }
}
