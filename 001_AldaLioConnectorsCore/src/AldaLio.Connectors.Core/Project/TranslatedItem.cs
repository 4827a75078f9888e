/*
 * Tracks the translation of one item within a document. It holds the source version that was sent,
 * an optional imported version, and a status that starts at Translating.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Project
{
    public class TranslatedItem : ITranslatedItem
    {
        public Id ItemId { get; }
        public int? ImportedItemVersion { get; set; }
        public int SourceItemVersion { get; }
        public int DocumentId { get; set; }
        public TranslatedItemStatus Status { get; set; }

        public TranslatedItem(int documentId, Id itemId, int sourceItemVersion)
        {
            DocumentId = documentId;
            ItemId = itemId;
            Status = TranslatedItemStatus.Translating;
            SourceItemVersion = sourceItemVersion;
        }
    }
}
