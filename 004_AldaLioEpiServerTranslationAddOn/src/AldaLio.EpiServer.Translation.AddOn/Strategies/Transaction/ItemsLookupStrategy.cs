/*
 * Base for strategies that turn CMS content into translation items for one language. Subclasses
 * choose the starting references and call AddItems, which loads the latest version, builds an
 * Item, then walks the content's content areas recursively, adding each referenced item as a
 * MultiRelationalItem. The shared items list both collects results and stops repeats, so content
 * reached twice is added once and cycles between content areas end.
 */
using EPiServer.Core;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction
{
    public abstract class ItemsLookupStrategy
    {
        /// <summary>
        /// Read once at construction, so it reflects the user current when the strategy was
        /// created.
        /// </summary>
        protected User LoggedInUser { get; }

        protected IContentRepository ContentRepository { get; }

        protected ContentReference Reference { get; }

        protected string Language { get; }

        protected ItemsLookupStrategy(ContentReference reference,
            string language,
            IContentRepository contentRepository,
            IUserManager userManager)
        {
            Language = language;
            Reference = reference;
            LoggedInUser = userManager.GetCurrentUser();
            ContentRepository = contentRepository;
        }

        public abstract List<Item> GetItems();

        protected void AddItems(ContentReference reference, List<Item> items, bool isRelated = false)
        {
            // Each stored Id is turned back into a ContentReference and compared, a linear scan
            // per call; a match ends the call before any loading.
            if (items.Any(x => x.Id.ToContentReference().Equals(reference, true)))
            {
                return;
            }

            // Deleted content may be returned here and is filtered out below through IsDeleted.
            var content = ContentRepository.GetLatestContent(reference, Language, returnDeleted: true);
            var contentVersion = ContentRepository.GetLatestContentVersion(reference, Language);
            // Deleted items, media and items with no version in this language are skipped, and
            // their content areas are not followed.
            if (content == null || content.IsDeleted || contentVersion == null || content is MediaData)
            {
                return;
            }

            Item item;
            // Starting references become plain Items; those reached through a content area become
            // MultiRelationalItem with the same fields.
            if (!isRelated)
            {
                item = new Item(id: new StringId(content.ContentLink.ToString()),
                            name: content.Name,
                            url: content.GetPath(ContentRepository),
                            itemVersion: contentVersion.ContentLink.WorkID,
                            language: Language,
                            parentId: new StringId(content.ParentLink.ToString()),
                            type: new IntId(content.ContentTypeID));
            }
            else
            {
                item = new MultiRelationalItem(id: new StringId(content.ContentLink.ToString()),
                        name: content.Name,
                        url: content.GetPath(ContentRepository),
                        itemVersion: contentVersion.ContentLink.WorkID,
                        language: Language,
                        parentId: new StringId(content.ParentLink.ToString()),
                        type: new IntId(content.ContentTypeID));
            }

            // The item is added before its content areas are walked, so an area pointing back to
            // it finds it in the list and stops there.
            items.Add(item);

            AddRelatedItems(content, items);
        }

        private void AddRelatedItems(IContentData rootItem, List<Item> items)
        {
            if (rootItem.Property == null) { return; }

            // Only non-empty, non-metadata properties declared as ContentArea whose value really
            // is one are walked.
            var areas = rootItem.Property
                .Where(property => property != null && !property.IsNull && !property.IsMetaData)
                .Where(ri => ri.PropertyValueType == typeof(ContentArea) && ri.Value is ContentArea)
                .Select(ca => ca.Value as ContentArea);

            foreach (var area in areas)
            {
                // Entries with an empty link are skipped; each other entry recurses into AddItems
                // marked as related, so nested areas are followed to any depth.
                foreach (var item in area.Items.Where(i => i.ContentLink != ContentReference.EmptyReference))
                {
                    AddItems(item.ContentLink, items, true);
                }
            }
        }
    }
}
