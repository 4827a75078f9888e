/*
 * Holds a page's rewritten HTML together with the resources it references, so both can be
 * downloaded and packed into one archive.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public class DownloadableHtmlPreview
    {
        public string HtmlContent { get; }
        public IReadOnlyCollection<ResourceReference> ResourceReferences { get; }

        public DownloadableHtmlPreview(string htmlContent, IReadOnlyCollection<ResourceReference> resourceReferences)
        {
            HtmlContent = htmlContent;
            ResourceReferences = resourceReferences;
        }
    }
}
