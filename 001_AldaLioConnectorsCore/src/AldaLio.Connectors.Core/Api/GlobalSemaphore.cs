/*
 * Keeps one process-wide SemaphoreSlim per name, so every caller that asks for the same name
 * shares a single limit on concurrent entries. GetOrCreate hands out the shared instance. Enter
 * waits asynchronously, with cancellation, for a free slot, and Release returns one. Callers pair
 * each completed Enter with exactly one Release.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Api
{
    internal sealed class GlobalSemaphore : ILock
    {
        private readonly string name;
        private readonly SemaphoreSlim semaphore;

        /// <summary>
        /// Static map shared by all callers and keyed by name; nothing in this class ever removes
        /// an entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, GlobalSemaphore> Semaphores = new ConcurrentDictionary<string, GlobalSemaphore>();

        private GlobalSemaphore(string name, SemaphoreSlim semaphore)
        {
            this.name = name;
            this.semaphore = semaphore;
        }

        public static GlobalSemaphore GetOrCreate(string name, int requestCount)
        {
            if (Semaphores.TryGetValue(name, out var semaphore))
            {
                return semaphore;
            }

            // Two racing callers may each build an instance, but GetOrAdd keeps whichever was
            // stored first, so both get the same semaphore; once a name exists, the requestCount
            // of any later call is ignored.
            semaphore = new GlobalSemaphore(name, new SemaphoreSlim(initialCount: requestCount, maxCount: requestCount));
            return Semaphores.GetOrAdd(name, semaphore);
        }

        public Task Enter(CancellationToken token)
        {
            return semaphore.WaitAsync(token);
        }

        public void Release()
        {
            try
            {
                semaphore.Release();
            }
            catch (SemaphoreFullException ex)
            {
                ConnectorContext.Log.Warning($"Semaphore \"{name}\" was released when full.", ex);
            }
        }
    }
}
