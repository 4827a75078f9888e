/*
 * Declares a translated item: item id, source version, optional imported version, document id and
 * a settable status.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Project
{
    public interface ITranslatedItem
    {
        Id ItemId { get; }

        int? ImportedItemVersion { get; set; }
        
        int SourceItemVersion { get; }

        int DocumentId { get; }

        TranslatedItemStatus Status { get; set; }
    }
}
