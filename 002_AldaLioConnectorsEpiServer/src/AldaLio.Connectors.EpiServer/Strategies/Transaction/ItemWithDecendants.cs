/*
 * Collects a content item together with its descendants in one language, each followed by the
 * content-area items it references.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    using Repository;

    public class ItemWithDecendants : ItemsLookupStrategy
    {
        public ItemWithDecendants(ContentReference reference, string language, IContentRepository contentRepository,
            IUserManager userManager, IConnectorSettingsRepository settingsRepository) : base(reference, language, contentRepository, userManager, settingsRepository) { }
        public override List<IItem> GetItems()
        {
            List<IItem> items = new List<IItem>();
            var children = ContentRepository.GetDescendants(Reference, true, Language, true).ToList();
            // The root is added first so it leads the list. AddItems skips references already
            // present, so a descendant already pulled in as a related item is not added twice.
            AddItems(Reference, items);
            foreach (IContent e in children)
            {
                AddItems(e.ContentLink, items);
            }
            return items;
        }
    }
}
