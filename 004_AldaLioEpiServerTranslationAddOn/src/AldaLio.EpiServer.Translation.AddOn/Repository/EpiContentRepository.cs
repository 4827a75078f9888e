/*
 * Loads EPiServer content for translation by resolving a reference to its most recently saved
 * version before loading it. GetLatestContent sorts the version repository's entries by Saved
 * time. It then loads the newest one either without a language or through a specific-language
 * loader option. The descendant methods apply the same resolution to every node below a root and
 * drop nodes that resolve to null. A ContentNotFoundException during version resolution or loading
 * yields null rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core;

namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    public class EpiContentRepository : IContentRepository
    {
        private readonly IContentLoader contentLoader;
        private readonly IContentVersionRepository contentVersionRepository;

        public EpiContentRepository(IContentLoader contentLoader, IContentVersionRepository versionRepository)
        {
            this.contentLoader = contentLoader;
            this.contentVersionRepository = versionRepository;
        }

        public IContent GetLatestContent(ContentReference reference, string language, bool enableFallback = true)
        {
            var referenceToLatest = reference;
            try
            {
                var versions = contentVersionRepository.List(referenceToLatest, language).ToArray();
                // When the language has no versions, the reference is loaded exactly as it was
                // passed in.
                if (versions.Any())
                {
                    // With two versions saved at times t1 < t2, the t2 version's ContentLink
                    // replaces the incoming reference.
                    var content = versions.OrderByDescending(x => x.Saved).FirstOrDefault();
                    if (content != null)
                    {
                        referenceToLatest = content.ContentLink;
                    }
                    else
                    {
                        return null;
                    }
                }

                // A null or empty language loads without a language option. Any other value goes
                // through the specific-language loader.
                return string.IsNullOrEmpty(language) ? contentLoader.Get<IContent>(referenceToLatest) : GetContentWithLanguageSelector(language, enableFallback, referenceToLatest);
            }
            catch (ContentNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when the reference loads as BlockData and false when it loads as another
        /// type. The language argument does not affect the result, and a ContentNotFoundException
        /// is not caught here.
        /// </summary>
        public bool IsContentBlock(ContentReference reference, string language)
        {
            try
            {
                return contentLoader.Get<BlockData>(reference) != null;
            }
            catch (TypeMismatchException)
            {
                return false;
            }
        }

        /// <summary>
        /// This overload skips version resolution and loads the reference as given.
        /// </summary>
        public IContent GetLatestContent(ContentReference reference)
        {
            return contentLoader.Get<IContent>(reference);
        }

        public ContentVersion GetLatestContentVersion(ContentReference reference, string language)
        {
            try
            {
                var versions = contentVersionRepository.List(reference, language).ToArray();
                if (!versions.Any())
                {
                    // Falls back to versions in every language when the requested one has none.
                    versions = contentVersionRepository.List(reference).ToArray();
                }

                // Returns null when the reference has no versions at all, because FirstOrDefault
                // on an empty array gives null.
                return versions.OrderByDescending(x => x.Saved).FirstOrDefault();
            }
            catch (ContentNotFoundException)
            {
                return null;
            }
        }

        public IContent GetContentWithLanguageSelector(string language, bool enableFallback, ContentReference contentReference)
        {
            IContent content;
            var loaderOptions = new LoaderOptions();
            loaderOptions.Add(LanguageLoaderOption.Specific(language.ToCulture()));
            // The boolean TryGet result is discarded, so content that does not exist in the
            // requested language comes back as null.
            contentLoader.TryGet(contentReference, loaderOptions, out content);
            return content;
        }

        public IEnumerable<IContent> GetDescendants(ContentReference reference, bool includeSubItems, string language, bool enableFallback = true)
        {
            // The root comes first in the result, followed by its descendants. If the root
            // resolves to null, the result is empty even when it has children.
            var content = GetLatestContent(reference, language, enableFallback);
            var result = new List<IContent>();

            if (content != null)
            {
                result.Add(content);

                if (includeSubItems)
                {
                    result.AddRange(GetLatestDescendants(content, language, enableFallback));
                }
            }

            return result;
        }

        public List<IContent> GetLatestDescendants(IContent content, string language, bool enableFallback = true)
        {
            // GetDescendents returns descendants at every depth. Each one is resolved on its own
            // through GetLatestContent, which costs one version query per node.
            return contentLoader
                .GetDescendents(content.ContentLink)
                .Select(descendantRef => GetLatestContent(descendantRef, language, enableFallback))
                .Where(latestContent => latestContent != null)
                .ToList();
        }

        public bool HasDescendants(ContentReference reference, string language)
        {
            var descendantReferences = contentLoader.GetDescendents(reference).ToList();

            // GetItems runs only when references exist. The item counts as having descendants only
            // if at least one of them loads for that culture.
            bool anyDescendants = descendantReferences.Any() && contentLoader.GetItems(descendantReferences, language.ToCulture()).Any();
            return anyDescendants;
        }
    }
}
