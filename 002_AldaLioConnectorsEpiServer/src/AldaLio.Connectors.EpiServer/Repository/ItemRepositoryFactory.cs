/*
 * Builds the item repository by wiring EpiItemRepository to a content repository from
 * ContentRepositoryFactory.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal static class ItemRepositoryFactory
    {
        public static IItemRepository Create()
        {
            return new EpiItemRepository(ContentRepositoryFactory.Create());
        }
    }
}
