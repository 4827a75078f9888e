/*
 * Supplies the document ordering strategy for pending project creation, which is always
 * NoOrderingStrategy.
 */
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public class DocumentOrderStrategyFactory
    {
        public static IDocumentOrderingStrategy Create()
        {
            return new NoOrderingStrategy();
        }
    }
}
