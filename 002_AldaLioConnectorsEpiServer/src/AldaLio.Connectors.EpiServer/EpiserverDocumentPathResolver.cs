/*
 * Turns a connector item id, a culture and an optional version into a readable location for that
 * content. The preferred form is the slash-joined chain of content names from the root. When the
 * content cannot be loaded, the edit view URL is used. If building that URL fails as well, the
 * content reference's own string form is returned.
 */
using System;
using System.Globalization;
using EPiServer;
using EPiServer.Core;
using EPiServer.Web.Routing;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Strategies.Transaction;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverDocumentPathResolver : IDocumentPathResolver
    {
        private readonly IContentRepository contentRepository;
        private readonly EditUrlResolver urlResolver;

        public EpiserverDocumentPathResolver(IContentRepository contentRepository, EditUrlResolver urlResolver)
        {
            this.contentRepository = contentRepository;
            this.urlResolver = urlResolver;
        }

        /// <summary>
        /// For example, id 42 with version 3 found in the culture gives a name path such as
        /// Root/Start/About; when it is not found, the edit URL is returned instead.
        /// </summary>
        public string ResolvePath(Id itemId, CultureInfo language, int? version)
        {
            var contentReference = CreateContentReferenceFrom(itemId, version);
            if (!this.contentRepository.TryGet<IContent>(contentReference, language, out var content))
            {
                return this.ResolveUrl(itemId, language, version)?.ToString() ?? contentReference.ToString();
            }

            return content.GetPath(this.contentRepository);
        }

        /// <summary>
        /// Returns null rather than throwing when the edit URL cannot be built, and logs the
        /// exception as a warning.
        /// </summary>
        public Uri ResolveUrl(Id itemId, CultureInfo language, int? version)
        {
            var contentReference = CreateContentReferenceFrom(itemId, version);
            try
            {
                return this.urlResolver.GetEditViewUrl(
                    contentReference,
                    new EditUrlArguments { Language = language }).Uri;
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Warning(
                    $"Resolving url for entity {contentReference} failed due to the following exception:",
                    ex);
                return null;
            }
        }

        /// <summary>
        /// Without a version, any work id in the parsed id is dropped so that no specific version
        /// is addressed. The provider name is kept in both cases.
        /// </summary>
        private static ContentReference CreateContentReferenceFrom(Id itemId, int? version)
        {
            var contentReference = itemId.ToContentReference();
            if (!version.HasValue)
            {
                return new ContentReference(contentReference.ID, contentReference.ProviderName);
            }

            return new ContentReference(contentReference.ID, version.Value, contentReference.ProviderName);
        }
    }
}
