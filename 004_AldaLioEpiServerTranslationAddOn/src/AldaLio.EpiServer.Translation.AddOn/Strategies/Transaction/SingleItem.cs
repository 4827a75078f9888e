/*
 * Looks up only the starting content item in the chosen language, with content reached through its
 * content areas but not its descendants.
 */
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using System.Collections.Generic;

namespace AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction
{
    public class SingleItem : ItemsLookupStrategy
    {
        public SingleItem(ContentReference reference, string language, IContentRepository contentRepository, IUserManager userManager) :
            base(reference, language, contentRepository, userManager)
        {
        }

        public override List<Item> GetItems()
        {
            var items = new List<Item>();
            // The list stays empty when the item is deleted, media or has no version in this
            // language.
            AddItems(Reference, items);
            return items;
        }
    }
}
