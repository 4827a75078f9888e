using System;
using System.Collections.Concurrent;

namespace AldaLio.Connectors.Core.Repository
{
    /// <summary>
    /// In-memory only implementation of ICache. Works well for single thread applications (e.g. Desktop), but if you implement some kind
    /// of multi-threaded system you should look at replacing this with another solution.
    /// </summary>
    public class InMemoryCache<TItem> : ICache<TItem> where TItem : class
    {
        /// <summary>
        /// Static, so all instances with the same TItem share one store and do not isolate their
        /// entries.
        /// </summary>
        private static readonly ConcurrentDictionary<string, TItem> Items = new ConcurrentDictionary<string, TItem>();

        public TItem Get(string key)
        {
            // A null key throws ArgumentNullException, and a missing key returns null.
            if (!Items.TryGetValue(key, out var item))
            {
                return null;
            }
            return item;
        }

        public void Store(string key, TItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            // The new item always replaces any value already stored under the key.
            Items.AddOrUpdate(key, item, ReplaceExistingItemWith(item));
        }

        private static Func<string, TItem, TItem> ReplaceExistingItemWith(TItem item)
        {
            return (k, i) => item;
        }

        public void Remove(string key)
        {
            Items.TryRemove(key, out _);
        }
    }
}
