/*
 * Finds the items under a root content item, in a source language, that were created or modified
 * within a date window. An item lookup strategy collects the items, which are then filtered by
 * date and returned as a set deduplicated by the comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.SmartAdd;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Strategies.Transaction;

namespace AldaLio.Connectors.EpiServer.SmartAdd
{
    public class ChangedItems : EpiserverQuery<ISet<IItem>>
    {
        private readonly IItemsLookupStrategy itemsLookupStrategy;
        private readonly IContentRepository contentRepository;

        public override string Key { get; } = "changedItems";

        public ChangedItems(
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
            // The criteria must be a ChangedItemsQueryCriteria, or the cast throws
            // InvalidCastException.
            var changedItemsCriteria = (ChangedItemsQueryCriteria) criteria;

            var language = changedItemsCriteria.SourceLanguage.Name;

            // The root id is passed through its string form and parsed back into an Episerver
            // content reference.
            var contentReference = ContentReference.Parse(changedItemsCriteria.RootItemId.ToString());
            var itemsInRootContentTree = itemsLookupStrategy.GetItems(contentReference, language);

            // Duplicates that the lookup strategy returns collapse into one entry under the shared
            // comparer.
            return new HashSet<IItem>(
                itemsInRootContentTree.Where(
                    sli => WasModifiedIn(changedItemsCriteria.StartDate, changedItemsCriteria.EndDate, sli)),
                Comparer);
        }

        /// <summary>
        /// Both bounds are inclusive, so with a window from the 1st to the 10th, an item created on
        /// the 5th and changed on the 20th still matches through its created date.
        /// </summary>
        private static bool WasModifiedIn(DateTimeOffset startDate, DateTimeOffset endDate, IItem item)
        {
            return (item.ModifiedDate >= startDate && item.ModifiedDate <= endDate) ||
                   (item.CreatedDate >= startDate && item.CreatedDate <= endDate);
        }
    }
}
