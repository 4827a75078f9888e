/*
 * Describes a content type by numeric id, name and display name, and exposes its regular and
 * metadata properties as separate read-only collections.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer
{
    internal interface IEpiserverContentType
    {
        int Id { get; }

        string Name { get; }

        string DisplayName { get; }

        IReadOnlyCollection<EpiserverContentTypeProperty> GetProperties();

        IReadOnlyCollection<EpiserverContentTypeMetadataProperty> GetMetadataProperties();
    }
}
