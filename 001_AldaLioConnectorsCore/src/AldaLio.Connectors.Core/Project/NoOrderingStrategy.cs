/*
 * Returns the items' document ids in enumeration order, keeping duplicates and applying no
 * sorting.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System.Collections.Generic;
    using System.Linq;

    public class NoOrderingStrategy : IDocumentOrderingStrategy
    {
        public IReadOnlyCollection<int> Order(IEnumerable<ITemporaryProjectItem> projectItems)
        {
            return projectItems.Select(pi => pi.DocumentId).ToList();
        }
    }
}
