// Stand-in for the EPiServer CMS: URLs and URL segments, written from how the add-on calls them.
// A page's friendly URL is /<language>/<URL segments from below the root>/ ; preview and edit URLs point at the CMS UI.
// Absolute URLs use the site address the host gives (Cms.SiteUrl), else the current request's, else http://localhost/.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EPiServer.Core;
using EPiServer.StandIn;
using EPiServer.Web;
using EPiServer.Web.Routing;

namespace EPiServer
{
    public static class UriSupport
    {
        public static string AbsoluteUrlBySettings(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return url;
            return SiteUrl().TrimEnd('/') + "/" + url.TrimStart('/');
        }

        private static string SiteUrl()
        {
            if (Cms.SiteUrl != null) return Cms.SiteUrl;
            try
            {
                var request = HttpContext.Current?.Request;
                if (request != null) return request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath;
            }
            catch (HttpException)
            {
            }
            return "http://localhost/";
        }
    }

    public class Url
    {
        private readonly string url;

        internal Url(string url)
        {
            this.url = url;
        }

        public Uri Uri => new Uri(url);

        public override string ToString() => url;
    }

    public class UrlBuilder
    {
        internal string url;

        public UrlBuilder(string url)
        {
            this.url = url;
        }

        public override string ToString() => url;
    }

    public static class Global
    {
        public static UrlRewriteProvider UrlRewriteProvider { get; } = new UrlRewriteProvider();
    }
}

namespace EPiServer.Web
{
    public enum ContextMode
    {
        Undefined = 0,
        Default = 1,
        Edit = 2,
        Preview = 3
    }

    public static class PermanentLinkUtility
    {
        public static ContentReference FindContentReference(Guid g) => ContentStore.Instance.FindByGuid(g);
    }

    public interface IUrlSegmentGenerator
    {
        string Create(string proposed);
    }

    public static class UrlSegment
    {
        // Lower case letters and digits (accents dropped), everything else one dash.
        public static string GetUrlFriendlySegment(string s)
        {
            if (s == null) return null;
            var text = new StringBuilder();
            foreach (var c in s.Normalize(NormalizationForm.FormD).ToLowerInvariant())
                if (char.IsLetterOrDigit(c)) text.Append(c);
                else if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark && text.Length > 0 && text[text.Length - 1] != '-') text.Append('-');
            return text.ToString().Trim('-').Normalize(NormalizationForm.FormC);
        }

        internal class Generator : IUrlSegmentGenerator
        {
            public string Create(string proposed) => GetUrlFriendlySegment(proposed);
        }
    }

    // Turns a page's internal link (/link/<guid>.aspx?…) into its friendly URL.
    public class UrlRewriteProvider
    {
        private static readonly Regex InternalLink = new Regex("/link/([0-9a-fA-F]{32})\\.aspx(?:.*[?&]epslanguage=([^&]*))?");

        internal UrlRewriteProvider()
        {
        }

        public bool ConvertToExternal(UrlBuilder url, object internalObject, Encoding enc)
        {
            var match = InternalLink.Match(url.url ?? string.Empty);
            if (!match.Success) return false;
            var language = (internalObject as CultureInfo)?.Name ?? internalObject as string ?? match.Groups[2].Value;
            var friendly = UrlResolver.Current.GetUrl(PermanentLinkUtility.FindContentReference(Guid.ParseExact(match.Groups[1].Value, "N")), language,
                new VirtualPathArguments { ContextMode = ContextMode.Default });
            if (friendly == null) return false;
            url.url = friendly;
            return true;
        }
    }
}

namespace EPiServer.Web.Routing
{
    public class VirtualPathArguments
    {
        public ContextMode ContextMode { get; set; }
    }

    public class EditUrlArguments
    {
        public CultureInfo Language { get; set; }
    }

    public class UrlResolver
    {
        public static UrlResolver Current { get; } = new UrlResolver();

        internal UrlResolver()
        {
        }

        public string GetUrl(ContentReference r, string language, VirtualPathArguments args)
        {
            var culture = string.IsNullOrEmpty(language) ? null : CultureInfo.GetCultureInfo(language);
            IContent content;
            if (r == null || r.ID == 0 || !ContentStore.Instance.TryGet(r, culture, out content) || !(content is PageData)) return null;
            var page = (PageData)content;
            var segments = new System.Collections.Generic.List<string>();
            while (content != null && content.ContentLink.ID != ContentReference.RootPage.ID)
            {
                segments.Insert(0, (content as PageData)?.URLSegment ?? UrlSegment.GetUrlFriendlySegment(content.Name));
                var parent = content.ParentLink;
                if (parent == null || parent.ID == 0 || !ContentStore.Instance.TryGet(parent, culture, out content)) content = parent == null || parent.ID == 0 ? null : ContentStore.Instance.Get<IContent>(parent);
            }
            var path = $"/{page.LanguageBranch}/" + string.Concat(segments.Select(s => s + "/"));
            var mode = args?.ContextMode ?? ContextMode.Default;
            return mode == ContextMode.Edit || mode == ContextMode.Preview
                ? $"/EPiServer/CMS/Content{path.TrimEnd('/')},,{r}/?epieditmode={mode == ContextMode.Edit}"
                : path;
        }
    }

    public class EditUrlResolver
    {
        public Url GetEditViewUrl(ContentReference r, EditUrlArguments args)
            => new Url(UriSupport.AbsoluteUrlBySettings($"/EPiServer/CMS/?language={args?.Language?.Name}#context=epi.cms.contentdata:///{r}"));
    }
}
