/*
 * Serializable form of one translated item. It stores the content reference as a string with no
 * version, the numeric status id, the source and imported version numbers, and the error message
 * and exception text that IfError takes from the status. ToTranslatedItem rebuilds the status from
 * these parts with TranslatedItemStatus.Create.
 */
using EPiServer.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Extensions;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class TranslatedItemDto
    {
        public string ErrorMessage { get; set; }
        public string ContentReference { get; set; }
        public int? ImportedItemVersion { get; set; }
        public int DocumentId { get; set; }
        public int Status { get; set; }
        public int SourceItemVersion { get; set; }
        public ExceptionInfoDto ExceptionInfo { get; set; }

        public static TranslatedItemDto FromTranslatedItem(ITranslatedItem translatedItem)
        {
            // The version is stripped from the reference; versions are kept separately in
            // SourceItemVersion and ImportedItemVersion.
            var contentReference = translatedItem.ItemId.ToContentReference().ToReferenceWithoutVersion();
            return new TranslatedItemDto
            {
                ErrorMessage = translatedItem.Status.IfError(s => s.ErrorMessage),
                Status = translatedItem.Status.Id,
                ContentReference = contentReference.ToString(),
                DocumentId = translatedItem.DocumentId,
                ImportedItemVersion = translatedItem.ImportedItemVersion,
                SourceItemVersion = translatedItem.SourceItemVersion,
                ExceptionInfo = translatedItem.Status.IfError(s => ExceptionInfoDto.FromExceptionInfo(s.ExceptionInfo))
            };
        }

        public ITranslatedItem ToTranslatedItem()
        {
            // The string is parsed back into a ContentReference and stripped of its version again
            // before it is wrapped in a ContentReferenceId.
            return new TranslatedItem(DocumentId, new ContentReferenceId(new ContentReference(ContentReference).ToReferenceWithoutVersion()), SourceItemVersion)
            {
                ImportedItemVersion = ImportedItemVersion,
                Status = TranslatedItemStatus.Create(Status, ErrorMessage, ExceptionInfo?.ToExceptionInfo())
            };
        }
    }
}
