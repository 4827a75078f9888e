/*
 * Hands out a new comparer that matches items by id alone.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core
{
    public static class ItemIdEqualityComparerFactory
    {
        public static IEqualityComparer<IItem> Create()
        {
            return new ItemIdEqualityComparer();
        }
    }
}
