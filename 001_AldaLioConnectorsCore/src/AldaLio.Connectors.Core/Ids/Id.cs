/*
 * Abstract base for identifiers: subclasses must supply Equals and GetHashCode, and == and !=
 * route through that Equals after handling same-reference and null operands, so two nulls are
 * equal and one null is not.
 */
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core.Ids
{
    [DataContract]
    public abstract class Id
    {
        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();

        public static bool operator ==(Id left, Id right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (left is null || right is null) return false;

            return left.Equals(right);
        }
        
        public static bool operator !=(Id left, Id right)
        {
            return !(left == right);
        }

        protected static string Sanitize(string value)
        {
            return LegacyIdSanitizer.Sanitize(value);
        }
    }
}
