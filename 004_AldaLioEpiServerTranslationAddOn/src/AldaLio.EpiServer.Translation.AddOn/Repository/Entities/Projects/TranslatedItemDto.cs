/*
 * Converts a TranslatedItem and its translated fields to a JSON-friendly form and back;
 * AssignmentDto calls it for each item.
 */
using System.Linq;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Extensions;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects {
    public class TranslatedItemDto {
        public string ErrorMessageKey { get; set; }
        /// <summary>
        /// Holds the string form of ToContentReference's result. ToTranslatedItem wraps that text
        /// in a StringId rather than converting it back, so the restored ItemId is a StringId.
        /// </summary>
        public string ContentReference { get; set; }
        /// <summary>
        /// Nullable, so an unset ImportedItemReferenceId round-trips as null.
        /// </summary>
        public int? ImportedItemVersion { get; set; }
        public string CmsLanguage { get; set; }
        public TranslatedPropertyDto[] TranslatedProperties { get; set; }
        public int DocumentId { get; set; }
        public int Status { get; set; }
        public int SourceItemVersion { get; set; }

        /// <summary>
        /// DTO names differ from the source members (ImportedItemVersion from
        /// ImportedItemReferenceId, TranslatedProperties from TranslatedFields). Renaming them
        /// breaks JSON that is already saved.
        /// </summary>
        public static TranslatedItemDto FromTranslatedItem(TranslatedItem translatedItem) {
            return new TranslatedItemDto {
                ErrorMessageKey = translatedItem.ErrorMessageKey,
                CmsLanguage = translatedItem.CmsLanguage,
                Status = (int) translatedItem.Status,
                ContentReference = translatedItem.ItemId.ToContentReference().ToString(),
                DocumentId = translatedItem.DocumentId,
                ImportedItemVersion = translatedItem.ImportedItemReferenceId,
                SourceItemVersion = translatedItem.SourceItemReferenceId,
                TranslatedProperties = translatedItem.TranslatedFields.Select(TranslatedPropertyDto.FromTranslatedField).ToArray()
            };
        }

        public TranslatedItem ToTranslatedItem() {
            var item = new TranslatedItem(DocumentId,
                new StringId(ContentReference),
                CmsLanguage,
                SourceItemVersion) {
                ImportedItemReferenceId = ImportedItemVersion,
                Status = (TranslatedItemStatus) Status,
                TranslatedFields = TranslatedProperties.Select(p => p.ToTranslatedField()).ToList()
            };
            // Null or blank keys are skipped, so the item keeps what its constructor set.
            // SetErrorKey runs after the initializer, so anything it changes wins over the values
            // assigned there.
            if (!string.IsNullOrWhiteSpace(ErrorMessageKey)) {
                item.SetErrorKey(ErrorMessageKey);
            }

            return item;
        }
    }
}
