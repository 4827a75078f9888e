/*
 * Supplies diagnostics for the add-on's feedback form: the raw bytes of the log4net file log, and
 * a per-language count of published pages. Both methods are static and independent. Each call
 * resolves its dependencies at that moment, either the log4net repository or the content
 * repository via the service locator. Neither method keeps state between calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;

using log4net;
using log4net.Appender;

namespace AldaLio.EpiServer.Translation.AddOn.Helpers
{
    /// <summary>
    /// Provides utilities to be used in the addon feedback form
    /// </summary>
    public static class FeedbackHelper
    {
        /// <summary>
        /// Returns the file contents of the Log4net file appender
        /// </summary>
        public static byte[] GetLogFileContents()
        {
            // Any failure to read the log, such as a locked or deleted file, yields an empty array
            // rather than an exception, so the form still works.
            try
            {
                // The first file-based appender found is used; rolling file appenders derive from
                // FileAppender and match too.
                var fileAppender = log4net.LogManager.GetRepository().GetAppenders().OfType<FileAppender>().FirstOrDefault();
                if (fileAppender == null)
                {
                    return new byte[0];
                }

                return File.ReadAllBytes(fileAppender.File);
            }
            catch
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Returns a Dictionary containing the number of translations for each language branch
        /// </summary>
        public static Dictionary<string, int> CountTranslations()
        {
            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            var result = new Dictionary<string, int>();
            
            // All descendants of the root page are loaded up front and then drained one by one
            // from the stack.
            var contentRootDecendents = contentRepository.GetDescendents(ContentReference.RootPage);
            var stack = new Stack<ContentReference>(contentRootDecendents);

            while (stack.Count > 0)
            {
                var current = stack.Pop();

                // Null or empty references are skipped before the language-branch lookup, which
                // needs a real content link.
                if (current == null || current.Equals(ContentReference.EmptyReference))
                {
                    continue;
                }

                var contentAllLanguages = contentRepository.GetLanguageBranches<IContentData>(current);
                // Only page-type branches count, and pages past their stop-publish date still
                // count as published.
                var publishPageTranslations = contentAllLanguages
                    .OfType<PageData>()
                    .Where(p => p.CheckPublishedStatus(PagePublishedStatus.PublishedIgnoreStopPublish))
                    .Select(languageBranch => languageBranch.LanguageBranch);
                
                foreach (var translation in publishPageTranslations)
                {
                    // The key is the branch's language code. For example, a page published in "en"
                    // and "sv" adds 1 to each key.
                    if (result.ContainsKey(translation))
                    {
                        result[translation]++;
                    }
                    else
                    {
                        result[translation] = 1;
                    }
                }
            }

            return result;
        }
    }
}
