/*
 * Frame whose identity is a GUID kept in its metadata: new frames get a fresh GUID under the
 * current key, and frames carrying only the legacy key are read through the legacy sanitizer.
 * Equality and hashing use that GUID, and comments have double quotes turned into single quotes.
 */
using System;
using System.Collections.Generic;

using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core
{
    public class UniqueFrame : AldaLio.Translation.Client.Frame, IEquatable<UniqueFrame>
    {
        private const string IdKey = "FrameId";
        private const string LegacyIdKey = "FieldId";

        public UniqueFrame(string text, string comment) : this(text, comment, CreateMetadataWithUniqueId())
        {
        }

        private static IEnumerable<KeyValuePair<string, string>> CreateMetadataWithUniqueId()
        {
            return new Dictionary<string, string> { [IdKey] = Guid.NewGuid().ToString() };
        }

        public UniqueFrame(string text, string comment, IEnumerable<KeyValuePair<string, string>> metadata)
            : base(text, metadata, ReplaceDoubleQuotes(comment))
        {
        }

        /// <summary>
        /// The comment passes through the quote replacement again here, which leaves an already
        /// converted comment unchanged.
        /// </summary>
        public UniqueFrame(Frame frame) : this(frame.Text, frame.Comment, frame.Metadata)
        {
        }

        private static string ReplaceDoubleQuotes(string comment)
        {
            return comment.Replace('"', '\'');
        }

        public Guid Id => GetIdFromMetadata();

        private Guid GetIdFromMetadata()
        {
            // The GUID is parsed from metadata on every read, and the current key wins whenever
            // both keys are present.
            return !Metadata.ContainsKey(IdKey) ? Guid.Parse(Sanitize(Metadata[LegacyIdKey])) : Guid.Parse(Metadata[IdKey]); 
        }

        public bool Equals(UniqueFrame other)
        {
            return other != null && other.Id == Id;
        }

        public override bool Equals(object obj) => Equals(obj as UniqueFrame);

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        private static string Sanitize(string legacyId)
        {
            return LegacyIdSanitizer.Sanitize(legacyId);
        }
    }
}
