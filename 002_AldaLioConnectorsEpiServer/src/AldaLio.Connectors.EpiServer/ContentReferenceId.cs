/*
 * Wraps an Episerver content reference as a connector Id so item identities can be compared,
 * hashed and printed. Equality and hashing both go through the version-ignoring comparer, so two
 * references that differ only in version count as the same item.
 */
using System;
using EPiServer.Core;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer
{
    internal sealed class ContentReferenceId : Id, IEquatable<ContentReferenceId>
    {
        /// <summary>
        /// Equals and GetHashCode must share this one comparer, so that equal ids always land in
        /// the same hash bucket in dictionaries and sets.
        /// </summary>
        private static readonly ContentReferenceComparer Comparer = ContentReferenceComparer.IgnoreVersion;

        public ContentReference ContentReference { get; }

        public ContentReferenceId(ContentReference contentReference)
        {
            // A null reference is rejected here, so every instance wraps a real reference that
            // ToString and GetHashCode can use directly.
            ContentReference = contentReference ?? throw new ArgumentNullException(nameof(contentReference));
        }

        public static ContentReferenceId Parse(string value)
        {
            return new ContentReferenceId(ContentReference.Parse(value));
        }

        public bool Equals(ContentReferenceId other)
        {
            return Comparer.Equals(ContentReference, other?.ContentReference);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ContentReferenceId);
        }

        public override int GetHashCode()
        {
            return Comparer.GetHashCode(ContentReference);
        }

        public override string ToString() => ContentReference.ToString();
    }
}
