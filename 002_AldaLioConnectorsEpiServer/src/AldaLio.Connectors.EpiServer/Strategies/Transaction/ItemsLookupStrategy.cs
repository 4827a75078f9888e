/*
 * Base for strategies that turn EPiServer content into connector items for a given reference and
 * language. Subclasses choose the starting references and pass each to AddItems. AddItems loads
 * the latest language version, wraps it as an item and follows its content areas recursively. All
 * of this shares one list, which also serves as the visited set.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    using Repository;
    using Extensions;
    using Helpers;

    public abstract class ItemsLookupStrategy
    {
        protected User LoggedInUser { get; }
        protected IContentRepository ContentRepository { get; }


        protected ContentReference Reference { get; }

        protected string Language { get; }

        protected IConnectorSettingsRepository SettingsRepository { get; }

        public abstract List<IItem> GetItems();

        protected ItemsLookupStrategy(ContentReference reference, string language, IContentRepository contentRepository,
            IUserManager userManager, IConnectorSettingsRepository settingsRepository)
        {
            Language = language;
            Reference = reference;
            // The current user is captured once, when the strategy is built.
            LoggedInUser = userManager.GetCurrentUser();
            ContentRepository = contentRepository;
            SettingsRepository = settingsRepository;
        }

        protected void AddItems(ContentReference reference, List<IItem> items, bool isRelated = false)
        {
            // Checking before adding, and adding before following content areas, stops cycles: if
            // page A's area holds block B and B's holds A, the second visit to A returns here.
            if (items.Any(x => x.Id.ToContentReference().Equals(reference, true)))
            {
                return;
            }

            var latestItem = ContentRepository.GetLatestContent(reference, Language, true);
            var latestVersion = ContentRepository.GetLatestContentVersion(reference, Language);
            // Missing, deleted, versionless and media content is skipped and not recorded, so it
            // yields no item.
            if (latestItem == null || latestItem.IsDeleted || latestVersion == null || latestItem is MediaData)
            {
                return;
            }

            // Content reached through a content area becomes a MultiRelationalItem, while starting
            // references become plain Items. Both carry the latest version's work id and the
            // culture mapping for the source language.
            var item = isRelated
                ? new MultiRelationalItem(new Core.Ids.StringId(latestItem.ContentLink.ToString()), latestItem.Name, latestVersion.ContentLink.WorkID, new StringId(latestItem.ParentLink.ToString()), new IntId(latestItem.ContentTypeID), latestItem.GetFields(), LanguageHelper.GetCultureMappingBySourceName(SettingsRepository, Language))
                : new Item(new Core.Ids.StringId(latestItem.ContentLink.ToString()), latestItem.Name, latestVersion.ContentLink.WorkID, new StringId(latestItem.ParentLink.ToString()), new IntId(latestItem.ContentTypeID), latestItem.GetFields(), LanguageHelper.GetCultureMappingBySourceName(SettingsRepository, Language));

            items.Add(item);
            AddRelatedItems(latestItem, items);
        }

        private void AddRelatedItems(IContentData rootItem, List<IItem> items)
        {
            if (rootItem.Property == null) return;
            // Only non-null, non-metadata properties whose value really is a ContentArea are
            // followed, and entries with an empty link are ignored.
            var contentAreas = rootItem.Property.Where(property => property != null && !property.IsNull && !property.IsMetaData)
                                                     .Where(ri => ri.PropertyValueType == typeof(ContentArea) && ri.Value is ContentArea)
                                                     .Select(ca => ca.Value as ContentArea);
            foreach (var contentArea in contentAreas)
            {
                foreach (var item in contentArea.Items.Where(i => i.ContentLink != ContentReference.EmptyReference))
                {
                    AddItems(item.ContentLink, items, true);
                }
            }
        }
    }
}
