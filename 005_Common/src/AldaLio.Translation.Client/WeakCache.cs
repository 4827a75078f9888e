/*
 * Caches values under keys through weak references, so no entry keeps its value alive, and a
 * lookup whose value was collected returns null. GetOrSet prefers a live existing value over the
 * one passed in, and every purgeThreshold-th call sweeps out dead entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace AldaLio.Translation.Client
{
	internal class WeakCache<TKey, TValue>
		where TValue : class
	{
		private readonly ICollection<KeyValuePair<TKey, WeakReference<TValue>>> dataCollection;
		private readonly int purgeThreshold;
		private int writes;

		public WeakCache() : this(100) { }

		public WeakCache(int purgeThreshold)
		{
			// The data initializer runs before this body, so dataCollection is that same
			// dictionary viewed as a collection of pairs.
			dataCollection = data;
			this.purgeThreshold = purgeThreshold;
		}

		public int Count
		{
			get { return data.Count; }
		}

		public TValue Get(TKey key)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			WeakReference<TValue> reference;
			if (!data.TryGetValue(key, out reference))
				return default(TValue);

			TValue result;
			if (!reference.TryGetTarget(out result))
				return default(TValue);

			return result;
		}

		public TValue GetOrSet(TKey key, TValue value)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			if (value == null)
				throw new ArgumentNullException("value");

			TValue resultValue = default(TValue);
			data.AddOrUpdate(
				key,
				addValueFactory: k => new WeakReference<TValue>(value),
				updateValueFactory: (k, reference) => reference.TryGetTarget(out resultValue) ? reference : new WeakReference<TValue>(value));

			// With the default threshold of 100, calls 100, 200 and so on trigger a purge.
			if (Interlocked.Increment(ref writes) % purgeThreshold == 0)
				Purge();

			return resultValue ?? value;
		}

		private void Purge()
		{
			foreach (var entry in data)
			{
				TValue value;
				// Removing the exact pair rather than the key leaves alone an entry another thread
				// replaced meanwhile.
				if (!entry.Value.TryGetTarget(out value))
					dataCollection.Remove(entry);
			}
		}

		private readonly ConcurrentDictionary<TKey, WeakReference<TValue>> data = new ConcurrentDictionary<TKey, WeakReference<TValue>>();
	}
}
