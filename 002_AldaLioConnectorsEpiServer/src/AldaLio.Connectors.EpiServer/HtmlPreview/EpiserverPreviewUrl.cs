/*
 * Resolves the absolute preview URL of a content item in a given language. The item id is
 * converted to a ContentReference and the content is loaded in that language. Only pages get a
 * URL, which is resolved in preview context mode and made absolute from the site settings.
 */
using System;
using System.Globalization;
using EPiServer.Core;
using EPiServer.Web;
using EPiServer.Web.Routing;
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.HtmlPreview
{
    public class EpiserverPreviewUrl : IPreviewUrl
    {
        private readonly IContentRepository contentRepository;

        public EpiserverPreviewUrl(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }

        public Uri GetForItem(Id itemId, CultureInfo language, int version)
        {
            var contentReference = itemId.ToContentReference();

            var content = contentRepository.GetContent(contentReference, language.Name);

            // Anything that is not PageData, null included, yields null.
            if (!(content is PageData)) return null;

            var relativeUrl = UrlResolver.Current.GetUrl(contentReference,
                language.Name,
                new VirtualPathArguments { ContextMode = ContextMode.Preview });

            // When the resolver gives no URL, the method returns null instead of building a Uri.
            return relativeUrl != null
                ? new Uri(EPiServer.UriSupport.AbsoluteUrlBySettings(relativeUrl))
                : null;
        }
    }
}
