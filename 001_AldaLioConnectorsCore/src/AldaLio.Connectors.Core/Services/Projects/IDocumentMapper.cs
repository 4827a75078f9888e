/*
 * Declares two ways to build read-only Document collections: from temporary project items, or from
 * one assignment.
 */
using AldaLio.Connectors.Core.Project;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public interface IDocumentMapper
    {
        IReadOnlyCollection<Document> MapDocuments(IEnumerable<ITemporaryProjectItem> basketItems);
        IReadOnlyCollection<Document> MapDocuments(IAssignment assignment);
    }
}
