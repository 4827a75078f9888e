namespace AldaLio.Connectors.EpiServer.Basket
{
    using AldaLio.Connectors.Core;
    using AldaLio.Connectors.Core.BasketTree;
    using AldaLio.Connectors.Core.Ids;
    using AldaLio.Connectors.Core.Settings;
    using AldaLio.Connectors.EpiServer.Extensions;
    using AldaLio.Connectors.EpiServer.Helpers;
    using AldaLio.Connectors.EpiServer.Repository;
    using AldaLio.Connectors.EpiServer.Strategies.Transaction;

    public class EpiBasketTreeHelper : IBasketTreeHelper
    {
        private readonly IContentRepository contentRepository;

        private readonly IConnectorSettingsRepository settingsRepository;

        public EpiBasketTreeHelper(IContentRepository contentRepository, IConnectorSettingsRepository settingsRepository)
        {
            this.contentRepository = contentRepository;
            this.settingsRepository = settingsRepository;
        }

        /// <summary>
        /// Gets the parent item of the current item (Tree View Hierarchical models)
        /// </summary>
        /// <param name="item">Basket Tree Item</param>
        /// <returns>Parent Item (if exists)</returns>
        public Item GetParentTreeItem(BasketTreeItem item)
        {
            // The parent is looked up twice. The language-specific latest version supplies the
            // link and work id, and the language-neutral latest content supplies the name, parent,
            // type and fields.
            var versionNode = this.contentRepository.GetLatestContentVersion(item.ParentId.ToContentReference(), item.Language);
            var node = this.contentRepository.GetLatestContent(item.ParentId.ToContentReference());
            // The culture mapping comes from the child basket item's language, found by source
            // name in the connector settings.
            return new Item(
                new StringId(versionNode.ContentLink.ToString()),
                node.Name,
                versionNode.ContentLink.WorkID,
                new StringId(node.ParentLink.ToString()),
                new IntId(node.ContentTypeID),
                node.GetFields(),
                LanguageHelper.GetCultureMappingBySourceName(this.settingsRepository, item.Language));
        }

        /// <summary>
        /// Is the tree item the root item of the tree
        /// </summary>
        /// <param name="item">Basket Item</param>
        /// <returns>true, if it is the root of the tree path, else false</returns>
        public bool IsTreeRoot(BasketTreeItem item)
        {
            // An item counts as the root only when both its name and its path are the literal
            // "Root"; ids are not checked.
            return item.Name == "Root" && item.Path == "Root";
        }
    }
}
