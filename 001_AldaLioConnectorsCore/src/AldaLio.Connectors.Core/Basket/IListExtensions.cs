/*
 * Replaces the element at an index by removing it and inserting the replacement at the same
 * position.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Basket
{
    internal static class IListExtensions
    {
        public static void ReplaceAt<TElement>(this IList<TElement> result, int index, TElement replacement)
        {
            result.RemoveAt(index);
            result.Insert(index, replacement);
        }
    }
}
