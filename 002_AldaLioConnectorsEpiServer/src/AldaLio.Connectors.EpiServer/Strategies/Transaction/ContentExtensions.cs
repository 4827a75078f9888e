/*
 * Builds a readable path for content by walking parent links up to a root and joining the names
 * from root to leaf with slashes. Null content gives a null path.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Core;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    internal static class ContentExtensions
    {
        private const string PathSeparator = "/";

        public static string GetPath(this IContent content, IContentRepository contentRepository)
        {
            if (content == null)
            {
                return null;
            }

            var namesInPath = GetNamesInPath(content, contentRepository);
            return string.Join(PathSeparator, namesInPath);
        }

        /// <summary>
        /// Recurses once per ancestor, loading each parent from the repository, and appends its own
        /// name on the way back. For example, About under Start under Root gives Root, Start,
        /// About, which are joined as Root/Start/About.
        /// </summary>
        private static List<string> GetNamesInPath(IContent content, IContentRepository contentRepository)
        {
            List<string> namesInPath;
            if (content.IsRoot())
            {
                namesInPath = new List<string> { content.Name };
            }
            else
            {
                namesInPath = GetNamesInPath(
                    contentRepository.Get<IContent>(content.ParentLink),
                    contentRepository);
                namesInPath.Add(content.Name);
            }

            return namesInPath;
        }

        /// <summary>
        /// A root is content whose parent link is null or the empty reference.
        /// </summary>
        public static bool IsRoot(this IContent content)
            => content.ParentLink == null || content.ParentLink == ContentReference.EmptyReference;
    }
}
