/*
 * Turns a flat sequence of basket items into a forest of tree nodes. BuildBasketTree converts each
 * item with the injected factory, then LinkItems walks that list. Items the IBasketTreeItem helper
 * calls roots are collected; every other node is attached to a parent. The parent is found in the
 * list or, failing that, fetched through the helper and built by the factory. Newly built parents
 * are appended to the same list, so they are linked upward in turn until a root is reached.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketTreeBuilder : IBasketTreeBuilder
    {
        private readonly IBasketTreeItem basketTreeItem;
        private readonly ITreeItemFactory treeItemFactory;

        [UsedImplicitly]
        public BasketTreeBuilder(
            [NotNull] IBasketTreeItem basketTreeItem, 
            [NotNull] ITreeItemFactory treeItemFactory)
        {
            this.basketTreeItem = basketTreeItem;
            this.treeItemFactory = treeItemFactory;
        }

        public IReadOnlyCollection<ITreeItem> BuildBasketTree(IEnumerable<IBasketItem> items)
        {
            // An empty input gives an empty array, not null.
            if (!items.Any())
            {
                return new ITreeItem[0];
            }

            // The first item's language is used for every parent lookup, so mixed-language input
            // resolves all parents in that one language.
            ILanguageMapping sourceLanguageMapping = items.First().Language;
            var treeItems = items
                .Select(treeItemFactory.CreateTreeItem)
                .ToList();

            return LinkItems(treeItems, sourceLanguageMapping);
        }

        private IReadOnlyCollection<ITreeItem> LinkItems(IList<ITreeItem> treeItems, ILanguageMapping sourceLanguageMapping)
        {
            var treeRoots = new List<ITreeItem>();

            // Count is read on every pass, so parents appended below are visited later in the same
            // loop and get linked to their own parents.
            for (int i = 0; i < treeItems.Count; i++)
            {
                var treeItem = treeItems[i];

                if (basketTreeItem.IsTreeRoot(treeItem))
                {
                    treeRoots.Add(treeItem);
                    continue;
                }

                IItem parentItem = null;
                ITreeItem parentTreeItem = treeItems.FirstOrDefault(item => item.Id == treeItem.ParentId);
                if (parentTreeItem == null)
                {
                    // When the parent is absent from the list, it is resolved from the CMS side
                    // and searched for again by its id string.
                    parentItem = basketTreeItem.GetParentTreeItem(treeItem, sourceLanguageMapping);
                    parentTreeItem = treeItems.FirstOrDefault(item => item.Id == parentItem.Id.ToString());
                }
                if (parentTreeItem == null)
                {
                    // The created parent is a placeholder node; appending it to the list lets the
                    // loop climb further up the ancestor chain.
                    parentTreeItem = treeItemFactory.CreateParentTreeItem(parentItem);

                    parentTreeItem.AddChild(treeItem);
                    treeItems.Add(parentTreeItem);
                }
                else
                {
                    var parentItemChildren = parentTreeItem.Children;
                    // Skips a child the parent already holds, so the same id is never attached
                    // twice.
                    if (parentItemChildren?.FirstOrDefault(item => item.Id == treeItem.Id) == null)
                    {
                        parentTreeItem.AddChild(treeItem);
                    }
                }
            }

            // Only roots are returned; every other node is reachable through Children.
            return treeRoots;
        }
    }
}
