/*
 * Declares ordering temporary project items into a sequence of integer ids.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Project
{
    public interface IDocumentOrderingStrategy
    {
        IReadOnlyCollection<int> Order(IEnumerable<ITemporaryProjectItem> projectItems);
    }
}
