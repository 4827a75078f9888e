/*
 * Loads CMS content and versions through IContentLoader and IContentVersionRepository, which the
 * factory takes from EpiserverServiceLocator. Most lookups turn ContentNotFoundException into null
 * or false, so callers test for absence instead of catching. GetContentWithDescendants and
 * GetLatestContent combine GetContent, HasVersionInLanguage and GetLatestContentVersion. A
 * descendant is included only when its newest saved version is in the requested language.
 */
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal static class ContentRepositoryFactory
    {
        public static IContentRepository Create()
        {
            var serviceLocator = new EpiserverServiceLocator();
            return new EpiContentRepository(serviceLocator.GetInstance<IContentLoader>(), serviceLocator.GetInstance<IContentVersionRepository>());
        }
    }

    internal class EpiContentRepository : IContentRepository
    {
        private readonly IContentVersionRepository contentVersionRepository;
        private readonly IContentLoader contentLoader;

        public EpiContentRepository(IContentLoader contentLoader, IContentVersionRepository versionRepository)
        {
            this.contentLoader = contentLoader;
            contentVersionRepository = versionRepository;
        }

        /// <summary>
        /// A null or empty language loads the default branch. Any other language goes through a
        /// specific-language TryGet, which leaves null when nothing loads.
        /// </summary>
        public IContent GetContent(ContentReference reference, string language)
        {
            try
            {
                return string.IsNullOrEmpty(language) ? contentLoader.Get<IContent>(reference) : GetContentWithLanguageSelector(language, reference);
            }
            catch (ContentNotFoundException)
            {
                return null;
            }
        }

        public IContent GetContent(ContentReference reference)
        {
            try
            {
                return contentLoader.Get<IContent>(reference);
            }
            catch (ContentNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// When the requested language has no versions, this falls back to the versions of all
        /// languages and picks the most recently saved. The result's LanguageBranch can therefore
        /// differ from the one asked for, and GetLatestContent checks for that.
        /// </summary>
        public ContentVersion GetLatestContentVersion(ContentReference reference, string language)
        {
            try
            {
                var versions = contentVersionRepository.List(reference, language).ToArray();
                if (!versions.Any())
                {
                    versions = contentVersionRepository.List(reference).ToArray();
                }

                return versions.OrderByDescending(x => x.Saved).FirstOrDefault();
            }
            catch (ContentNotFoundException)
            {
                return null;
            }
        }

        public bool HasVersionInLanguage(string language, ContentReference reference)
        {
            try
            {
                return contentVersionRepository.List(reference, language).Any();
            }
            catch (ContentNotFoundException)
            { return false; }
        }

        private IContent GetContentWithLanguageSelector(string language, ContentReference contentReference)
        {
            var options = new LoaderOptions
            {
                LanguageLoaderOption.Specific(language.ToCulture())
            };
            contentLoader.TryGet(contentReference, options, out IContent content);
            return content;
        }

        /// <summary>
        /// A missing root gives an empty list. The root is added only if it has a version in the
        /// language, while its descendants are added regardless and filtered through
        /// GetLatestContent.
        /// </summary>
        public IReadOnlyCollection<IContent> GetContentWithDescendants(ContentReference reference, string language)
        {
            var page = GetContent(reference, language);
            var pages = new List<IContent>();

            if (page == null)
            {
                return pages;
            }

            if (HasVersionInLanguage(language, reference))
            {
                pages.Add(page);
            }
            pages.AddRange(GetLatestDescendants(page, language));
            return pages.AsReadOnly();
        }

        /// <summary>
        /// Descendants whose latest version is not in the language resolve to null and are dropped
        /// here.
        /// </summary>
        private IReadOnlyCollection<IContent> GetLatestDescendants(IContent content, string language)
        {
            return contentLoader.GetDescendents(content.ContentLink).Select(descendantRef => GetLatestContent(descendantRef, language)).Where(latestContent => latestContent != null).ToList();
        }

        /// <summary>
        /// True only when there are descendants and GetItems returns at least one of them for the
        /// language's culture.
        /// </summary>
        public bool HasDescendants(ContentReference reference, string language)
        {
            var descendants = contentLoader.GetDescendents(reference).ToList();
            return descendants.Any() && contentLoader.GetItems(descendants, language.ToCulture()).Any();
        }

        /// <summary>
        /// Example: if a page has versions in "sv", the newest "sv" version's ContentLink is loaded
        /// in "sv". If it has none, the fallback picks the newest version of any language, its
        /// LanguageBranch is not "sv", and the method returns null.
        /// </summary>
        public IContent GetLatestContent(ContentReference reference, string language)
        {
            var latestVersion = reference;
            var resourceVersion = GetLatestContentVersion(latestVersion, language);
            if (resourceVersion != null && resourceVersion.LanguageBranch == language)
            {
                latestVersion = resourceVersion.ContentLink;
            }
            else
            {
                return null;
            }

            return GetContent(latestVersion, language);
        }
    }
}
