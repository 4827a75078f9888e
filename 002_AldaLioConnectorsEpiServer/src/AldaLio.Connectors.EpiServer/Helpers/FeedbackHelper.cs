/*
 * Gathers support data from the running site: the raw bytes of the log4net log file and a
 * per-language count of published pages. The two static methods are independent. The count walks
 * every descendant of the root page and tallies each published language branch under its branch
 * name.
 */
namespace AldaLio.Connectors.EpiServer.Helpers
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using EPiServer;
    using EPiServer.Core;
    using EPiServer.DataAbstraction;
    using EPiServer.ServiceLocation;

    using log4net;
    using log4net.Appender;

    public static class FeedbackHelper
    {
        public static byte[] GetLogFileContents()
        {
            try
            {
                // Only the first FileAppender found is read, and any other appenders are ignored.
                FileAppender logFileAppender =
                    LogManager.GetRepository().GetAppenders().OfType<FileAppender>().FirstOrDefault();
                if (logFileAppender == null)
                {
                    return new byte[0];
                }

                return File.ReadAllBytes(logFileAppender.File);
            }
            catch
            {
                // Any failure while reading, such as an unreadable file, is swallowed and reported
                // as an empty array, the same result as having no file appender.
                return new byte[0];
            }
        }

        public static Dictionary<string, int> CountTranslations()
        {
            var langBranchRepo = ServiceLocator.Current.GetInstance<IContentRepository>();
            var stat = new Dictionary<string, int>();

            // The stack is seeded once with all descendants and nothing is pushed later, so each
            // reference is visited exactly once.
            var stack = new Stack<ContentReference>(langBranchRepo.GetDescendents(ContentReference.RootPage));
            while (stack.Count > 0)
            {
                ContentReference pageReference = stack.Pop();
                if (pageReference == null || pageReference.Equals(ContentReference.EmptyReference))
                {
                    continue;
                }

                // Only PageData branches count, and stop-publish is ignored; e.g. a page published
                // in en and sv adds 1 to both keys.
                IEnumerable<string> languageBranchNames =
                    langBranchRepo.GetLanguageBranches<IContentData>(pageReference)
                        .OfType<PageData>()
                        .Where(p => p.CheckPublishedStatus(PagePublishedStatus.PublishedIgnoreStopPublish))
                        .Select(languageBranch => languageBranch.LanguageBranch);

                foreach (string languageBranchName in languageBranchNames)
                {
                    if (stat.ContainsKey(languageBranchName))
                    {
                        stat[languageBranchName]++;
                    }
                    else
                    {
                        stat[languageBranchName] = 1;
                    }
                }
            }

            return stat;
        }
    }
}
