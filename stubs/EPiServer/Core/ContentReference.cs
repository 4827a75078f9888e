// Stand-in for the EPiServer CMS: content references, written from how the add-on calls them.
// Text form "ID", "ID_WorkID", "ID_WorkID_Provider" or "ID__Provider"; Parse reads it back.
using System;
using System.Collections.Generic;

namespace EPiServer.Core
{
    public class ContentReference
    {
        public static readonly ContentReference EmptyReference = new ContentReference(0);

        /// <summary>
        /// RootPage and WasteBasket are fixed at ids 1 and 2 in this stub; in EPiServer they are
        /// set when the site starts up rather than being constants.
        /// </summary>
        public static ContentReference RootPage { get; } = new ContentReference(1);

        public static ContentReference WasteBasket { get; } = new ContentReference(2);

        public ContentReference(int id) : this(id, 0, null) { }

        public ContentReference(int id, int workId) : this(id, workId, null) { }

        public ContentReference(int id, string provider) : this(id, 0, provider) { }

        public ContentReference(int id, int workId, string provider)
        {
            ID = id;
            WorkID = workId;
            ProviderName = string.IsNullOrEmpty(provider) ? null : provider;
        }

        public ContentReference(string s)
        {
            var parsed = Parse(s);
            ID = parsed.ID;
            WorkID = parsed.WorkID;
            ProviderName = parsed.ProviderName;
        }

        public int ID { get; }

        public int WorkID { get; set; }

        public string ProviderName { get; }

        public bool IsExternalProvider => !string.IsNullOrEmpty(ProviderName);

        public ContentReference ToReferenceWithoutVersion() => new ContentReference(ID, 0, ProviderName);

        public static ContentReference Parse(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                throw new FormatException("An empty string is not a content reference.");
            var parts = s.Trim().Split(new[] { '_' }, 3);
            int id, workId = 0;
            if (!int.TryParse(parts[0], out id) || (parts.Length > 1 && parts[1].Length > 0 && !int.TryParse(parts[1], out workId)))
                throw new FormatException($"'{s}' is not a content reference.");
            return new ContentReference(id, workId, parts.Length > 2 ? parts[2] : null);
        }

        // The empty reference (the root's parent) is written as "": the basket tree ends where a parent id is empty.
        public override string ToString()
        {
            if (ID == 0 && WorkID == 0 && ProviderName == null) return string.Empty;
            var text = ID.ToString();
            if (WorkID != 0) text += "_" + WorkID;
            if (ProviderName != null) text += (WorkID != 0 ? "_" : "__") + ProviderName;
            return text;
        }

        public bool Equals(ContentReference other, bool ignoreWorkId)
            => !ReferenceEquals(other, null) && ID == other.ID && (ignoreWorkId || WorkID == other.WorkID)
               && string.Equals(ProviderName, other.ProviderName, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object o) => Equals(o as ContentReference, false);

        public override int GetHashCode() => ID ^ (WorkID << 16) ^ (ProviderName?.ToLowerInvariant().GetHashCode() ?? 0);

        public static bool operator ==(ContentReference a, ContentReference b)
            => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b, false);

        public static bool operator !=(ContentReference a, ContentReference b) => !(a == b);
    }

    public class ContentReferenceComparer : IEqualityComparer<ContentReference>
    {
        public static ContentReferenceComparer IgnoreVersion { get; } = new ContentReferenceComparer();

        public bool Equals(ContentReference a, ContentReference b)
            => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b, true);

        public int GetHashCode(ContentReference r)
            => r == null ? 0 : r.ID ^ (r.ProviderName?.ToLowerInvariant().GetHashCode() ?? 0);
    }
}
