/*
 * Lists the metadata property names that may be translated: the page name and the page URL
 * segment.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer
{
    internal static class TranslatableMetadataProperties
    {
        public static IEnumerable<string> All
        {
            get
            {
                yield return "PageName";
                yield return "PageURLSegment";
            }
        }
    }
}
