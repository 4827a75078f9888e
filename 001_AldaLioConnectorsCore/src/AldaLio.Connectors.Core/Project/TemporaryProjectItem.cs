/*
 * An immutable snapshot of one item chosen for a new project: its id, document id, version,
 * language mapping and exported field descriptions. It is built either from explicit values, where
 * the descriptions are wrapped through ReadOnly(), or from a validated basket item, whose
 * description collection is taken over directly.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Project
{
    public class TemporaryProjectItem : ITemporaryProjectItem
    {
        public TemporaryProjectItem(Id id, int documentId, int version, ILanguageMapping language, IEnumerable<ExportedFieldDescription> descriptions)
        {
            Id = id;
            DocumentId = documentId;
            Version = version;
            Language = language;
            ExportedFieldDescriptions = descriptions.ReadOnly();
        }
        public TemporaryProjectItem(IValidBasketItem basketItem)
        {
            Id = basketItem.Id;
            DocumentId = basketItem.DocumentId;
            Version = basketItem.Version;
            Language = basketItem.Language;
            ExportedFieldDescriptions = basketItem.ExportedFieldDescriptions;
        }

        public Id Id { get; }

        public int DocumentId { get; }

        public int Version { get; }

        public ILanguageMapping Language { get; }

        public IReadOnlyCollection<ExportedFieldDescription> ExportedFieldDescriptions { get; }
    }
}
