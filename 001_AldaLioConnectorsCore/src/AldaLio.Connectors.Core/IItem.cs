/*
 * Read-only view of a content item: its identity, version, parent, template, language mapping, and
 * creation and modification times.
 */
using AldaLio.Connectors.Core.Ids;
using System;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core
{
    public interface IItem
    {
        Id Id { get; }

        string Name { get; }

        int Version { get; }

        Id ParentId { get; }

        Id TemplateId { get; }

        ILanguageMapping Language { get; }

        DateTimeOffset CreatedDate { get; }

        DateTimeOffset ModifiedDate { get; }
    }
}
