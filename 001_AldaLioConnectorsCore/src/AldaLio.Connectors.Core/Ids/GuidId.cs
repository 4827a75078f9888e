/*
 * Wraps a Guid as an Id that compares and hashes by the Guid alone, so two instances holding the
 * same Guid are equal under Equals and under the == operator of Id.
 */
using System;
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core.Ids
{
    [DataContract]
    public sealed class GuidId : Id
    {
        public GuidId() : this(Guid.NewGuid()) { }

        public GuidId(Guid id)
        {
            Id = id;
        }

        [DataMember]
        public Guid Id { get; private set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuidId);
        }

        public bool Equals(GuidId other)
        {
            if (other == null) return false;
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Null throws ArgumentNullException; other text goes through the shared sanitizer before
        /// Guid.Parse, which throws FormatException if the result is not a GUID.
        /// </summary>
        public static Id FromString(string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            return new GuidId(Guid.Parse(Sanitize(value)));
        }

        public override string ToString() => Id.ToString();
    }
}
