/*
 * Immutable snapshot of one content item: its identity, links to a parent and a template, version
 * number, language mapping and created and modified timestamps. Every value is fixed at
 * construction, and only the id and the language are required.
 */
using System;

using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core
{
    public class Item : IItem
    {
        public Item(Id id, string name, int version, Id parentId, Id templateId, ILanguageMapping language, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            // A null id or language throws ArgumentNullException, so no item exists without them.
            Id = id ?? throw new ArgumentNullException(nameof(id));
            // Name, parent id and template id are stored without checks and may be null.
            Name = name;
            // Version is kept as given; zero or negative numbers are not rejected.
            Version = version;
            ParentId = parentId;
            TemplateId = templateId;
            Language = language ?? throw new ArgumentNullException(nameof(language));
            CreatedDate = createdDate;
            ModifiedDate = modifiedDate;
        }

        public Id Id { get; }

        public string Name { get; }

        public int Version { get; }

        public Id ParentId { get; }

        public Id TemplateId { get; }

        public ILanguageMapping Language { get; }

        public DateTimeOffset CreatedDate { get; }

        public DateTimeOffset ModifiedDate { get; }
    }
}
