/*
 * Wraps another item lookup strategy so that it also covers every descendant of a root content
 * item. The inner strategy runs on the root and then on each descendant not yet present among the
 * collected items, and the results are concatenated.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    public class ItemWithDescendants : IItemsLookupStrategy
    {
        private readonly IItemsLookupStrategy itemStrategy;
        private readonly IContentRepository contentRepository;

        public ItemWithDescendants(IContentRepository contentRepository, IItemsLookupStrategy itemStrategy)
        {
            this.contentRepository = contentRepository;
            this.itemStrategy = itemStrategy;
        }

        public List<IItem> GetItems(ContentReference reference, string language)
        {
            var items = new List<IItem>();
            // Descendants are loaded up front, in the given language, before the inner strategy
            // runs.
            var descendants = contentRepository.GetContentWithDescendants(reference, language).ToList();
            // The root is always looked up first, so items it yields can suppress later descendant
            // lookups.
            items.AddRange(itemStrategy.GetItems(reference, language));
            foreach (var descendant in descendants)
            {
                // A descendant whose id already appears, for example as an item related to an
                // earlier one, is skipped, which avoids repeating the inner lookup; the list
                // itself can still hold duplicates that the inner strategy returns.
                if (!items.Any(x => x.Id.Equals(new ContentReferenceId(descendant.ContentLink))))
                {
                    items.AddRange(itemStrategy.GetItems(descendant.ContentLink, language));
                }
            }
            return items;
        }
    }
}
