/*
 * Getter-only result of ProjectReCreateDataExtractor. It holds a source culture and the ids of
 * items taken from a regular or temporary project.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System.Collections.Generic;
    using System.Globalization;
    using Ids;

    public class ProjectReCreateData
    {
        public CultureInfo SourceLanguage { get; }

        public IReadOnlyCollection<Id> ItemIds { get; }

        public ProjectReCreateData(CultureInfo sourceLanguage, IReadOnlyCollection<Id> itemIds)
        {
            SourceLanguage = sourceLanguage;
            ItemIds = itemIds;
        }
    }
}
