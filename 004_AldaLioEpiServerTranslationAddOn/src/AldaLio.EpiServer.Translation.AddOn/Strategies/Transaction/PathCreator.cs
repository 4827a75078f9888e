/*
 * Helpers on CMS content: GetPath builds a slash-separated path of names from the root down to the
 * item, and FindProperty finds a property by definition ID, searching nested block properties when
 * the content itself has none with that ID.
 */
using EPiServer.Core;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction
{
    internal static class ContentExtensions
    {
        private const string PathSeparator = "/";

        public static string GetPath(this IContent content,
            IContentRepository contentRepository)
        {
            if (content == null) { return null; }

            var path = GetNamesInPath(content, contentRepository);
            // For a root "Root" with child "Start" and grandchild "About", the result is
            // "Root/Start/About".
            return string.Join(PathSeparator, path);
        }

        private static List<string> GetNamesInPath(IContent content,
            IContentRepository contentRepository)
        {
            if (content.IsRoot())
            {
                  return  new List<string> { content.Name};
            }

            // Each step loads the parent's latest content and recurses first, then appends its own
            // name, so ancestor names come before the item's.
            var names = GetNamesInPath(contentRepository.GetLatestContent(content.ParentLink),
                contentRepository);
            names.Add(content.Name);
            return names;
        }

        public static bool IsRoot(this IContent content)
        {
            // Only content whose ParentLink is the empty reference counts as root and ends the
            // recursion.
            return content.ParentLink == ContentReference.EmptyReference;
        }

        public static PropertyData FindProperty(this IContentData content,
            int propertyId)
        {
            // Direct properties are checked before any block, so a match on the content itself
            // wins over one inside a block.
            var result = content.Property.FirstOrDefault(rawProperty =>
                rawProperty.PropertyDefinitionID == propertyId);
            if (result != null)
            {
                return result;
            }
            // Blocks are searched depth-first in property order, and the first match found is
            // returned.
            foreach (var expendableProp in content.Property.Where(data => data.Type == PropertyDataType.Block))
            {
                result = (expendableProp.Value as IContentData)?.FindProperty(propertyId);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
