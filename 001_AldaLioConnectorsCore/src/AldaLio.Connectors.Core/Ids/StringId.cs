/*
 * Wraps a string identifier that compares and hashes by its exact text, so two instances holding
 * the same characters are interchangeable as keys.
 */
using System;
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core.Ids
{
    [DataContract]
    public sealed class StringId : Id
    {
        [DataMember]
        public string Id { get; }

        public StringId(string id)
        {
            // Null is rejected here, so every instance built this way holds a real string.
            Id = id ?? throw new ArgumentNullException(nameof(id));
        }

        public override string ToString() => Id;

        public override bool Equals(object obj)
        {
            return Equals(obj as StringId);
        }

        private bool Equals(StringId other)
        {
            // string.Equals is ordinal and case-sensitive, so "Abc" and "abc" are different ids.
            return other != null && string.Equals(Id, other.Id);
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }
    }
}
