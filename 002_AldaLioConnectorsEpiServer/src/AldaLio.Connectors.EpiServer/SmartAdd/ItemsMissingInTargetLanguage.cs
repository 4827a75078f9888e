/*
 * Finds items under a root content item that exist in the source language but have no version in
 * the target language. The items come from a lookup strategy, each is checked against the content
 * repository, and items already in ongoing translation into the target language are optionally
 * excluded using the base class helper. The result is a set deduplicated by the comparer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.SmartAdd;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Strategies.Transaction;

namespace AldaLio.Connectors.EpiServer.SmartAdd
{
    public class ItemsMissingInTargetLanguage : EpiserverQuery<ISet<IItem>>
    {
        private readonly IItemsLookupStrategy itemsLookupStrategy;
        private readonly IContentRepository contentRepository;

        public override string Key { get; } = "missingItems";

        public ItemsMissingInTargetLanguage(
            IProjectRepository projectRepository,
            IEqualityComparer<IItem> comparer,
            IItemsLookupStrategy itemsLookupStrategy,
            IContentRepository contentRepository)
                : base(projectRepository, comparer)
        {
            this.itemsLookupStrategy = itemsLookupStrategy;
            this.contentRepository = contentRepository;
        }

        public override ISet<IItem> GetItems(object criteria)
        {
            // The criteria must be a MissingItemsQueryCriteria, or the cast throws
            // InvalidCastException.
            var missingItemsCriteria = (MissingItemsQueryCriteria) criteria;

            var language = missingItemsCriteria.SourceLanguage.Name;
            var targetLanguage = missingItemsCriteria.TargetLanguage;

            var contentReference = ContentReference.Parse(missingItemsCriteria.RootItemId.ToString());
            var itemsInRootContentTree = itemsLookupStrategy.GetItems(contentReference, language);

            // Keeps only items with no content version in the target language.
            var result = itemsInRootContentTree.Where(sli => !HasVersionIn(targetLanguage, sli)).ReadOnly();
            // When IncludeItemsBeingTranslated is false, items that an ongoing project already
            // translates into the target language are removed before deduplication.
            return new HashSet<IItem>(
                missingItemsCriteria.IncludeItemsBeingTranslated
                    ? result 
                    : ExcludeItemsBeingTranslated(result, targetLanguage), Comparer);
        }

        private bool HasVersionIn(CultureInfo targetLanguage, IItem item)
        {
            // Each item id is turned into a content reference and checked against the repository,
            // one repository call per item.
            return contentRepository.HasVersionInLanguage(targetLanguage.Name, item.Id.ToContentReference());
        }
    }
}
