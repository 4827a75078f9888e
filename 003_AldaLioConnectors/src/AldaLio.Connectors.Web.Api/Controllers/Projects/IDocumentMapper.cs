/*
 * Declares how API Document models are built, either from validated basket items or from a single
 * assignment.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public interface IDocumentMapper
    {
        IReadOnlyCollection<Document> MapDocuments(IEnumerable<ValidBasketItem> basketItems);
        IReadOnlyCollection<Document> MapDocuments(IAssignment assignment);
    }
}
