/*
 * Adapts EPiServer content to the connector's item interface: a field name becomes an id through
 * an extension, and an item's path is built from the latest content its id refers to.
 */
namespace AldaLio.Connectors.EpiServer
{
    using EPiServer.Core;
    using Core;
    using Core.Ids;
    using Repository;
    using Strategies.Transaction;
    using Extensions;

    public class EpiItemManager : IItemManager
    {
        private readonly IContentRepository contentRepository;
        public EpiItemManager(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }
        public Id GetFieldId(string value)
        {
            return value.GetPropertyId();
        }

        public string GetItemPath(Item item)
        {
            var content = contentRepository.GetLatestContent(item.Id.ToContentReference());
            var path = content.GetPath(contentRepository);
            return path;
        }
    }
}
