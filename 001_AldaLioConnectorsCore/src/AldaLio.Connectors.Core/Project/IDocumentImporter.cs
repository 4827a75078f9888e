/*
 * Declares importing one translated item's document for a project assignment. The caller supplies
 * the item's exported field descriptions and the user recorded as import author.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.Core.Project
{
    public interface IDocumentImporter
    {
        Task ImportDocument(
            IProject project,
            IAssignment assignment,
            ITranslatedItem translatedItem,
            IEnumerable<ExportedFieldDescription> itemExportedFieldDescriptions,
            User importAuthor);
    }
}
