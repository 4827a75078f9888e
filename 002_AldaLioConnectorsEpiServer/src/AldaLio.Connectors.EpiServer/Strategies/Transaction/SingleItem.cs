/*
 * Collects one content item in the strategy's language. Because AddItems follows content areas,
 * the list also holds the items reachable through them, so it can contain more than one entry.
 */
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    using System.Collections.Generic;
    using Repository;

    public class SingleItem : ItemsLookupStrategy
    {
        public SingleItem(ContentReference reference, string language, IContentRepository contentRepository,
            IUserManager userManager, IConnectorSettingsRepository settingsRepository) : base(reference, language, contentRepository, userManager, settingsRepository) { }

        public override List<IItem> GetItems()
        {
            var items = new List<IItem>();
            AddItems(Reference, items);
            return items;
        }
    }
}
