/*
 * Produces a public URL to the published page for a translated item in a given language, to be
 * sent to AldaLio as a preview link. The content is loaded without a version and accepted only if
 * it is a page in published status. Its link is then rewritten to external form and made absolute.
 * Content that is not a page, unpublished pages, a missing link and any exception all yield null;
 * exceptions are logged first.
 */
using System;
using System.Globalization;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using EPiServer;
using EPiServer.Core;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository;
using IContentRepository = AldaLio.Connectors.EpiServer.Repository.IContentRepository;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverPreviewLinkGenerator : IPreviewLinkGenerator
    {
        private readonly IContentRepository contentRepository;

        public EpiserverPreviewLinkGenerator(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }

        public Uri GenerateFor(Id itemId, CultureInfo language)
        {
            try
            {
                var pageData = LoadPublishedPageData(itemId, language);
                return pageData == null ? null : GetPublicUrl(pageData, language);
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error($"Failed to get \"{language}\" preview link for item {itemId}. No link will be sent to AldaLio.", e);
                return null;
            }
        }

        private PageData LoadPublishedPageData(Id itemId, CultureInfo language)
        {
            // The version part is dropped from the reference before loading. The culture is passed
            // as its name string, for example "sv-SE".
            var contentData = contentRepository.GetContent(itemId.ToContentReference().ToReferenceWithoutVersion(), language.ToString());

            var pageData = contentData as PageData;
            if (pageData == null)
                return null;

            if (!pageData.CheckPublishedStatus(PagePublishedStatus.Published))
                return null;

            return pageData;
        }

        private static Uri GetPublicUrl(PageData pageData, CultureInfo language)
        {
            var url = pageData.LinkURL;
            if (url == null)
                return null;

            var urlBuilder = new UrlBuilder(url);
            // Converts the internal link in place on the builder to its external form for the
            // target language, before it is made absolute.
            Global.UrlRewriteProvider.ConvertToExternal(urlBuilder, language, System.Text.Encoding.UTF8);

            return new Uri(UriSupport.AbsoluteUrlBySettings(urlBuilder.ToString()));
        }
    }
}
