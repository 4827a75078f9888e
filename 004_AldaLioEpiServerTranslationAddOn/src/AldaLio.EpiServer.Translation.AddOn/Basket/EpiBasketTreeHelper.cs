using EPiServer.DataAccess;

using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.BasketTree;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction;

namespace AldaLio.EpiServer.Translation.AddOn.Basket
{
    /// <summary>
    /// Connector specific <see cref="IBasketTreeHelper"/> for Episerver.
    /// </summary>
    public class EpiBasketTreeHelper : IBasketTreeHelper
    {
        private readonly IContentRepository contentRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="EpiBasketTreeHelper" /> class.
        /// </summary>
        public EpiBasketTreeHelper(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }

        /// <summary>
        /// Gets parent basket tree item based on specified <see cref="BasketTreeItem"/>.
        /// </summary>
        public Item GetParentTreeItem(BasketTreeItem item)
        {
            var version = this.contentRepository.GetLatestContentVersion(item.ParentId.ToContentReference(), item.Language);
            var parent = this.contentRepository.GetLatestContent(item.ParentId.ToContentReference());
            var parentItem = new Item(id: new StringId(parent.ContentLink.ToString()), name: parent.Name, path: parent.GetPath(this.contentRepository), baseVersion: version.ContentLink.WorkID, sourceLanguage: item.Language, parentId: new StringId(parent.ParentLink.ToString()), itemTypeId: new IntId(parent.ContentTypeID));
            return parentItem;
        }

        /// <summary>
        /// Determines whether a specified item in basket tree is tree root.
        /// </summary>
        public bool IsTreeRoot(BasketTreeItem item)
        {
            bool isTreeRoot = item.Name == "Root" && item.Path == "Root";
            return isTreeRoot;
        }
    }
}
