/*
 * Declares one item in a temporary project. It links a content item id and version to an uploaded
 * document id, its language mapping and its exported field descriptions.
 */
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Project
{
    public interface ITemporaryProjectItem
    {
        Id Id { get; }

        int DocumentId { get; }

        int Version { get; }

        ILanguageMapping Language { get; }

        /// <summary>
        /// Descriptions that are later used to match delivered frames back to fields.
        /// </summary>
        IReadOnlyCollection<ExportedFieldDescription> ExportedFieldDescriptions { get; }
    }
}
