// Stand-in for the EPiServer CMS: property value types (XHTML strings, content areas, link collections) and their
// property classes, written from how the add-on's field converters use them.
// In XHTML, an element with data-contentlink="<content reference>" is an embedded content fragment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EPiServer.Core.Html.StringParsing;
using EPiServer.Data.Entity;
using EPiServer.SpecializedProperties;

namespace EPiServer.Core
{
    public class XhtmlString : IReadOnly<XhtmlString>
    {
        private static readonly Regex ContentLinks = new Regex("data-contentlink\\s*=\\s*[\"'](\\d+(?:_\\d*)?(?:_[^\"'\\s]+)?)[\"']", RegexOptions.IgnoreCase);
        private readonly string markup;

        public XhtmlString() : this(string.Empty) { }

        public XhtmlString(string s)
        {
            markup = s ?? string.Empty;
        }

        public IEnumerable<IStringFragment> Fragments
        {
            get
            {
                var fragments = new List<IStringFragment>();
                var at = 0;
                // Only the data-contentlink attribute itself is matched, so a content fragment's
                // text is that attribute alone, and the rest of its element's markup lands in the
                // static fragments on either side.
                foreach (Match m in ContentLinks.Matches(markup))
                {
                    fragments.Add(new StaticFragment(markup.Substring(at, m.Index - at)));
                    fragments.Add(new ContentFragment(ContentReference.Parse(m.Groups[1].Value), m.Value));
                    at = m.Index + m.Length;
                }
                fragments.Add(new StaticFragment(markup.Substring(at)));
                return fragments;
            }
        }

        public string ToEditString() => markup;

        public override string ToString() => markup;

        public bool IsReadOnly => false;

        public XhtmlString CreateWritableClone() => new XhtmlString(markup);

        object IReadOnly.CreateWritableClone() => CreateWritableClone();
    }

    public class ContentArea : IReadOnly<ContentArea>
    {
        public virtual IList<ContentAreaItem> Items { get; } = new List<ContentAreaItem>();

        public bool IsReadOnly => false;

        public ContentArea CreateWritableClone()
        {
            var clone = new ContentArea();
            foreach (var item in Items) clone.Items.Add(new ContentAreaItem { ContentLink = item.ContentLink });
            return clone;
        }

        object IReadOnly.CreateWritableClone() => CreateWritableClone();
    }

    public class ContentAreaItem
    {
        public ContentReference ContentLink { get; set; }
    }

    public class PropertyContentArea : PropertyData
    {
        public override Type PropertyValueType => typeof(ContentArea);
        public override PropertyDataType Type => PropertyDataType.ContentArea;
        public override bool IsNull => !(((ContentArea)Value)?.Items.Any() ?? false);
    }
}

namespace EPiServer.Core.Html.StringParsing
{
    public interface IStringFragment
    {
    }

    public class ContentFragment : IStringFragment
    {
        private readonly string text;

        internal ContentFragment(ContentReference link, string text)
        {
            ContentLink = link;
            this.text = text;
        }

        public ContentReference ContentLink { get; }

        public override string ToString() => text;
    }

    internal class StaticFragment : IStringFragment
    {
        private readonly string text;

        internal StaticFragment(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }
}

namespace EPiServer.SpecializedProperties
{
    using EPiServer.Core;

    public class PropertyXhtmlString : PropertyData
    {
        public XhtmlString XhtmlString
        {
            get => (XhtmlString)Value;
            set => Value = value;
        }

        public override Type PropertyValueType => typeof(XhtmlString);
        public override PropertyDataType Type => PropertyDataType.LongString;
        public override bool IsNull => string.IsNullOrEmpty(XhtmlString?.ToString());
    }

    public class LinkItem
    {
        public string Href { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Returns Href unchanged, whereas the CMS maps a permanent link in Href to its friendly
        /// URL.
        /// </summary>
        public string ToMappedLink() => Href;
    }

    public class LinkItemCollection : List<LinkItem>, IReadOnly<LinkItemCollection>
    {
        public bool IsReadOnly => false;

        public LinkItemCollection CreateWritableClone()
        {
            var clone = new LinkItemCollection();
            clone.AddRange(this.Select(l => new LinkItem { Href = l.Href, Text = l.Text, Title = l.Title }));
            return clone;
        }

        object IReadOnly.CreateWritableClone() => CreateWritableClone();
    }

    public class PropertyLinkCollection : PropertyData
    {
        public LinkItemCollection Links
        {
            get => (LinkItemCollection)Value;
            set => Value = value;
        }

        public override Type PropertyValueType => typeof(LinkItemCollection);
        public override PropertyDataType Type => PropertyDataType.LinkCollection;
        public override bool IsNull => !(Links?.Any() ?? false);
    }
}
