/*
 * Treats two items as equal when their ids match, ignoring every other property.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core
{
    public class ItemIdEqualityComparer : IEqualityComparer<IItem>
    {
        public bool Equals(IItem x, IItem y)
        {
            // Two nulls are equal; a null never equals an item.
            if (x == null) return y == null;
            return x.Id.Equals(y?.Id);
        }

        public int GetHashCode(IItem item)
        {
            if (item == null) return 0;
            return item.Id.GetHashCode();
        }
    }
}
