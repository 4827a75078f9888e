/*
 * Splits a read-only collection into consecutive chunks of a fixed size, each copied into its own
 * list, with any remainder placed in a shorter final chunk.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core
{
    public static class ReadOnlyCollectionExtensions
    {
        public static IReadOnlyCollection<IReadOnlyCollection<T>> SplitIntoChunksOf<T>(this IReadOnlyCollection<T> collection, int chunkSize)
        {
            // Zero or negative sizes are rejected, which also rules out division by zero below.
            if (chunkSize <= 0)
                throw new ArgumentOutOfRangeException(nameof(chunkSize), "Chunk size must be a positive value.");

            var listOfCollection = new List<IReadOnlyCollection<T>>();
            // The chunk count rounds up: 10 items in chunks of 4 give 3 chunks holding 4, 4 and 2;
            // an empty collection gives none.
            var dividend = Math.Ceiling(collection.Count / (double)chunkSize);
            for (int chunkIndex = 0; chunkIndex < dividend; chunkIndex++)
            {
                var skipTop = chunkIndex * chunkSize;
                // Chunk n starts at n times the size, so chunks never overlap and keep source
                // order.
                listOfCollection.Add(collection.Skip(skipTop)
                    .Take(chunkSize)
                    .ToList());
            }

            return listOfCollection;
        }
    }
}
