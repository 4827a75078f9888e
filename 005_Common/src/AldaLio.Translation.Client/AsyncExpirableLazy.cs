/*
 * Caches the result of an asynchronous factory and starts it again once its validity period has
 * passed or its task faulted. The Value getter hands out the current Lazy and replaces it under
 * the lock only after its task has completed. UpdateValue runs the factory once per Lazy and sets
 * the expiration time from the validity the factory returned.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client
{
	internal class AsyncExpirableLazy<T>
	{
		private readonly Func<Task<LimitedValidity<T>>> valueFactory;
		private readonly object lazyLock = new object();

		private Lazy<Task<T>> lazy;
		private DateTimeOffset expirationTime;

		public AsyncExpirableLazy(Func<Task<LimitedValidity<T>>> valueFactory)
		{
			this.valueFactory = valueFactory;
			Invalidate(); // initialize lazy work
		}

		public Lazy<Task<T>> Value
		{
			get
			{
				lock (lazyLock)
				{
					if (!lazy.IsValueCreated)
					{
						// lazy work has not been started yet
						return lazy;
					}

					if (!lazy.Value.IsCompleted)
					{
						// lazy work is still not finished
						return lazy;
					}

					// Lazy is created and finished
					if (DateTimeOffset.UtcNow > expirationTime || lazy.Value.IsFaulted)
					{
						//reset Lazy<> and start over
						Invalidate();
					}

					return lazy;
				}
			}
		}

		public DateTimeOffset ExpirationTime
		{
			get
			{
				lock (lazyLock)
				{
					return expirationTime;
				}
			}
		}

		public void Invalidate()
		{
			lock (lazyLock)
			{
				lazy = new Lazy<Task<T>>(UpdateValue);
			}
		}

		private async Task<T> UpdateValue()
		{
			var timedData = await valueFactory().ConfigureAwait(continueOnCapturedContext: false);
			lock (lazyLock)
			{
				expirationTime = DateTimeOffset.UtcNow + timedData.ValidityTime;
			}

			return timedData.Data;
		}
	}
}
