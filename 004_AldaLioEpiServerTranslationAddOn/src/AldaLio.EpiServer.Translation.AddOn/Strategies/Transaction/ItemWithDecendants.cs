/*
 * Collects the starting content item and each of its descendants in the chosen language as
 * translation items, together with content reached through their content areas.
 */
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.TranslationSettings;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction
{
    public class ItemWithDecendants : ItemsLookupStrategy
    {
        private readonly ITranslationSettingsManager translationSettingsManager;

        public ItemWithDecendants(ContentReference reference, string language, IContentRepository contentRepository, IUserManager userManager, ITranslationSettingsManager translationSettingsManager) :
            base(reference, language, contentRepository, userManager)
        {
            this.translationSettingsManager = translationSettingsManager;
        }

        public override List<Item> GetItems()
        {
            var items = new List<Item>();
            // Descendants are fetched recursively with deleted ones included; AddItems then drops
            // deleted or media content and anything already listed.
            var descendants = ContentRepository.GetDescendants(Reference, returnDeleted: true, version: Language, recursive: true).ToList();

            // The root is added first so it leads the list; a descendant already added as related
            // content of an earlier item is skipped, not listed twice.
            AddItems(Reference, items);

            foreach (var descendant in descendants)
            {
                AddItems(descendant.ContentLink, items);
            }
            return items;
        }
    }
}
