/*
 * Stores basket items in a concurrent dictionary keyed by Id and keeps them all in one language,
 * checking this at construction and after each update. Updates merge by Id, and DbVersion decides
 * whether an incoming item may replace the stored one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Ids;
using System.Collections;

namespace AldaLio.Connectors.Core.Basket
{
    internal class BasketItemSet : IReadOnlyCollection<IBasketItem>
    {
        private readonly ConcurrentDictionary<Id, IBasketItem> items;

        public BasketItemSet(IReadOnlyCollection<IBasketItem> items)
        {
            EnsureAllItemsAreInSameLanguage(items);

            // ToDictionary throws on duplicate Ids in the input, so each Id is stored once.
            this.items =
                new ConcurrentDictionary<Id, IBasketItem>(items.ToDictionary(i => i.Id));
        }

        private static void EnsureAllItemsAreInSameLanguage(IEnumerable<IBasketItem> items)
        {
            if (items.Select(i => i.Language).Distinct().ToList().Count > 1)
            {
                throw new InvalidOperationException("All basket items should have an identical language.");
            }
        }

        public void RemoveItems(params Id[] itemIds)
        {
            foreach (var id in itemIds)
            {
                items.TryRemove(id, out var _);
            }
        }

        public void UpdateWith(params IBasketItem[] newItems)
        {
            foreach (var ni in newItems)
                items.AddOrUpdate(ni.Id, ni, (id, existingItem) => ResolveConcurrentUpdate(ni, existingItem));

            // The check runs over the merged contents, so a new item whose language differs from
            // the stored ones makes this throw.
            EnsureAllItemsAreInSameLanguage(items.Values);
        }

        private static IBasketItem ResolveConcurrentUpdate(IBasketItem newItem, IBasketItem existingItem)
        {
            // An incoming item without a version always wins. Otherwise the new item wins only
            // when the versions match: new 3 against stored 3 replaces it, while new 3 against
            // stored 4 or stored null keeps the stored item.
            if (newItem.DbVersion == null) return newItem;

            return newItem.DbVersion == existingItem.DbVersion ? newItem : existingItem;
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator<IBasketItem> GetEnumerator() => items.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int Count => items.Count;
    }
}
