/*
 * Builds a core Item describing a basket tree item's parent from content read through the
 * repository, and treats items with a null or empty parent id as tree roots.
 */
using System;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.Basket
{
    public class EpiBasketTreeItem : IBasketTreeItem
    {
        private readonly IContentRepository _contentRepository;

        public EpiBasketTreeItem(IContentRepository contentRepository)
        {
            _contentRepository = contentRepository;
        }

        public IItem GetParentTreeItem(ITreeItem item, ILanguageMapping languageMapping)
        {
            var parentId = ContentReference.Parse(item.ParentId);
            // The version's ContentLink, not the parsed parent id, becomes the item id and
            // supplies the WorkID, so the result points at the latest version in the item's CMS
            // language.
            var contentVersion = _contentRepository.GetLatestContentVersion(parentId, item.Language.CmsLanguage.Language);
            var treeContent = _contentRepository.GetContent(parentId);
            // Content that does not implement IChangeTrackable gets default(DateTimeOffset) for
            // both its created and changed dates.
            var changeTrackable = treeContent as IChangeTrackable;
            // A parent with a null ParentLink gets ContentReference.EmptyReference as its own
            // parent id.
            return new Item(
                         new ContentReferenceId(contentVersion.ContentLink),
                         treeContent.Name,
                         contentVersion.ContentLink.WorkID,
                         new ContentReferenceId(treeContent.ParentLink ?? ContentReference.EmptyReference),
                         new IntId(treeContent.ContentTypeID),
                         languageMapping,
                         changeTrackable != null ? changeTrackable.Created : default(DateTimeOffset),
                         changeTrackable != null ? changeTrackable.Changed : default(DateTimeOffset));
        }

        public bool IsTreeRoot(ITreeItem item) => string.IsNullOrEmpty(item.ParentId);
    }
}
