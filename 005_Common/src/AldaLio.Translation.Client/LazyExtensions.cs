using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client {
    /// <summary>
    /// Simplify async initialization of lazy objects.
    /// </summary>
    public static class LazyExtensions {
        /// <summary>
        /// Provides the method to poll a result.
        /// </summary>
        /// <typeparam name="T">The type of object of a lazy and its polling task.</typeparam>
        /// <param name="lazy">Provides a source of a polling operation.</param>
        /// <returns>An awaiter object, providing an ability to poll a result asynchronously.</returns>
        public static TaskAwaiter<T> GetAwaiter<T> (this Lazy<Task<T>> lazy) {
            // Lets a Lazy<Task<T>> be awaited directly. The first await starts the task through
            // Value, and later awaits reuse the same task.
            return lazy.Value.GetAwaiter ();
        }
    }
}
