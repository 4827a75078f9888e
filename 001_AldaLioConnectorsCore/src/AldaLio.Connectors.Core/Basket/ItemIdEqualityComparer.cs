/*
 * Treats two items as equal when their Id values are equal, so sets and lookups using it remove
 * duplicates by id and ignore all other members.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Basket
{
    internal class ItemIdEqualityComparer : EqualityComparer<IItem>
    {
        public override bool Equals(IItem x, IItem y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Id.Equals(y.Id);
        }

        public override int GetHashCode(IItem obj)
        {
            // A null item hashes to 0, which keeps hashing consistent with Equals, where two nulls
            // count as equal.
            if (obj == null)
            {
                return 0;
            }

            return obj.Id.GetHashCode();
        }
    }
}
