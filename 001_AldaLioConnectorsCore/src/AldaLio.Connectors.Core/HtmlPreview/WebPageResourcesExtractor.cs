/*
 * Parses a page with HtmlAgilityPack and lets the first matching handler rewrite each resource
 * node. It returns the re-serialised HTML together with the list of resources to fetch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HtmlAgilityPack;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public class WebPageResourcesExtractor
    {
        private readonly IResourceExtractor[] handlers;

        public WebPageResourcesExtractor(IResourceExtractor[] handlers)
        {
            this.handlers = handlers;
        }

        public DownloadableHtmlPreview ExtractPageWithResources(string htmlContent, System.Uri pageUri)
        {
            var resourceReferences = new List<ResourceReference>();
            var document = new HtmlDocument();
            document.LoadHtml(htmlContent);
            foreach (var node in document.DocumentNode.DescendantsAndSelf())
            {
                // Only the first handler whose CanHandle returns true runs for a node, so handler
                // order decides which rule applies.
                var handler = handlers.FirstOrDefault(h => h.CanHandle(node, pageUri));
                if (handler != null)
                {
                    resourceReferences.Add(handler.Handle(node, pageUri));
                }
            }

            using (var writer = new StringWriter())
            {
                // Saving after the loop captures the attribute values the handlers rewrote.
                document.Save(writer);
                return new DownloadableHtmlPreview(writer.ToString(), resourceReferences);
            }
        }
    }
}
