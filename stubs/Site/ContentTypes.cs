// The host's part of the site (not the add-on): the site's own page and block types, as a CMS site defines them.
// Their properties cover the field kinds the add-on's converters handle: string, XhtmlString, a block, ContentArea,
// LinkItemCollection, ContentReference and a list of POCOs.
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.DataAnnotations;
using EPiServer.SpecializedProperties;

namespace AldaLio.Site
{
    public class StartPage : PageData
    {
        [CultureSpecific]
        public string Heading { get; set; }

        [CultureSpecific]
        public XhtmlString MainBody { get; set; }

        [CultureSpecific]
        public ContentArea MainContentArea { get; set; }
    }

    public class ArticlePage : PageData
    {
        [CultureSpecific]
        public string Heading { get; set; }

        [CultureSpecific]
        public XhtmlString MainBody { get; set; }

        public TeaserBlock Teaser { get; set; }

        [CultureSpecific]
        public LinkItemCollection RelatedLinks { get; set; }

        public ContentReference ContactPage { get; set; }

        [CultureSpecific]
        public IList<Fact> Facts { get; set; }
    }

    public class TeaserBlock : BlockData
    {
        [CultureSpecific]
        public string Heading { get; set; }

        [CultureSpecific]
        public XhtmlString Text { get; set; }

        public ContentReference Link { get; set; }
    }

    // An element of ArticlePage.Facts.
    public class Fact
    {
        [CultureSpecific]
        public string Title { get; set; }

        [CultureSpecific]
        public XhtmlString Text { get; set; }
    }
}
