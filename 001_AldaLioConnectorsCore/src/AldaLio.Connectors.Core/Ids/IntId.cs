/*
 * Wraps an integer identifier so it compares, hashes, prints and serializes by its numeric value,
 * and builds one from text through Parse.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core.Ids
{
    [DataContract(IsReference = true)]
    public sealed class IntId : Id
    {
        public IntId(int id)
        {
            Id = id;
        }

        private IntId()
        {
        }

        [DataMember]
        public int Id { get; }

        /// <summary>
        /// Invariant culture keeps the output to plain digits whatever the thread culture, so Parse
        /// can read it back.
        /// </summary>
        public override string ToString() => Id.ToString(CultureInfo.InvariantCulture);

        public override bool Equals(object obj)
        {
            return Equals(obj as IntId);
        }

        /// <summary>
        /// Equality and GetHashCode both use only Id, so equal instances land in the same hash
        /// bucket.
        /// </summary>
        public bool Equals(IntId other)
        {
            if (other == null) return false;
            return Id == other.Id;
        }

        public override int GetHashCode() => Id.GetHashCode();

        public static Id Parse(string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // NumberStyles.None accepts digits only, so "42" yields 42, while "-42" or " 42" throw
            // FormatException and anything above int.MaxValue throws OverflowException.
            return new IntId(int.Parse(Sanitize(value), NumberStyles.None, CultureInfo.InvariantCulture));
        }
    }
}
