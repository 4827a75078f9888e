/*
 * Maps a sequence of field descriptions to DTOs one by one through
 * ExportedFieldDescriptionDto.FromDescription, and collects them into an array at once.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    internal static class ExportedFieldDescriptionExtensions
    {
        public static ExportedFieldDescriptionDto[] ToDtos(this IEnumerable<ExportedFieldDescription> descriptions)
        {
            return descriptions.Select(ExportedFieldDescriptionDto.FromDescription).ToArray();
        }
    }
}
