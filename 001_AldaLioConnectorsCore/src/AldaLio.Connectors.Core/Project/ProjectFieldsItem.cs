/*
 * Pairs one item's Id with the descriptions of its exported fields. Both are set once in the
 * constructor and exposed through getters, with the collection kept as given.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System.Collections.Generic;
    using Fields;
    using Ids;

    public class ProjectFieldsItem
    {
        public Id ItemId { get; }

        public IReadOnlyCollection<ExportedFieldDescription> ExportedFieldDescriptions { get; }

        public ProjectFieldsItem(Id id, IReadOnlyCollection<ExportedFieldDescription> exportedFieldDescriptions)
        {
            ItemId = id;
            ExportedFieldDescriptions = exportedFieldDescriptions;
        }
    }
}
