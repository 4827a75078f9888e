/*
 * Base for the tree item factories. Subclasses supply CreateTreeItem and CreateParentTreeItem, and
 * the shared helpers resolve URL and path through the document path resolver, the icon through the
 * image manager, and the ItemLanguage from a language mapping. All lookups use the item's id, CMS
 * language and version.
 */
using System.Web;
using JetBrains.Annotations;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public abstract class TreeItemFactory : ITreeItemFactory
    {
        private readonly IImageManager imageManager;
        private readonly IDocumentPathResolver pathResolver;

        protected TreeItemFactory(
            [NotNull] IImageManager imageManager,
            [NotNull] IDocumentPathResolver pathResolver)
        {
            this.imageManager = imageManager;
            this.pathResolver = pathResolver;
        }

        public abstract ITreeItem CreateTreeItem(IBasketItem basketItem);
        public abstract ITreeItem CreateParentTreeItem(IItem basketItem);

        protected string GetItemUrl(IItem basketItem)
        {
            // A null URL becomes an empty string.
            return pathResolver.ResolveUrl(basketItem.Id, basketItem.Language.CmsLanguage, basketItem.Version)?.ToString() ?? string.Empty;
        }

        protected string GetItemPath(IItem basketItem)
        {
            // Unlike the URL, the path is returned as resolved, with no empty-string fallback.
            return pathResolver.ResolvePath(basketItem.Id, basketItem.Language.CmsLanguage, basketItem.Version);
        }

        protected string GetIconPath(IItem basketItem)
        {
            return imageManager.GetItemIconPath(basketItem);
        }

        protected ItemLanguage GetLanguage(global::AldaLio.Connectors.Core.Settings.ILanguageMapping language)
        {
            // Pairs the mapping's CMS language with the name of its Cynevex language.
            return new ItemLanguage(new Services.Settings.CmsLanguage(language.CmsLanguage), language.CynevexLanguage.Name);
        }
    }
}
