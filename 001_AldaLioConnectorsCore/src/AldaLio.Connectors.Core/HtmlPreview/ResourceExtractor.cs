/*
 * Matches one HTML tag whose URL attribute points at a downloadable resource and rewrites that
 * attribute to a local file name. CanHandle accepts only relative URLs or absolute URLs on the
 * page's host. Handle is meant to run after CanHandle returns true; it replaces the attribute with
 * a GUID-based name and returns where to fetch the file.
 */
using System;
using System.Linq;
using HtmlAgilityPack;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public class ResourceExtractor : IResourceExtractor
    {
        private readonly string resourceUriAttributeName;
        private readonly string tagName;

        public ResourceExtractor(string tagName, string resourceUriAttributeName)
        {
            this.resourceUriAttributeName = resourceUriAttributeName;
            this.tagName = tagName;
        }

        public bool CanHandle(HtmlNode node, Uri pageUri)
        {
            if (node.Name != tagName)
            {
                return false;
            }
            var uri = ToUri(node.Attributes[resourceUriAttributeName]?.Value);
            // Only the host is compared, case-insensitively; scheme and port are ignored. A
            // missing or unparsable attribute value gives a null URI and is rejected.
            return uri != null && (IsRelative(uri) || IsFromSameDomain(uri, pageUri));
        }

        private static Uri ToUri(string value)
        {
            if (value == null)
            {
                return null;
            }
            return Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out var uri) ? uri : null;
        }

        private static bool IsRelative(Uri resourceUri)
        {
            return !resourceUri.IsAbsoluteUri;
        }

        private static bool IsFromSameDomain(Uri resourceUri, Uri pageUri)
        {
            return string.Equals(pageUri.Host, resourceUri.Host, StringComparison.OrdinalIgnoreCase);
        }

        public ResourceReference Handle(HtmlNode node, Uri pageUri)
        {
            // Assumes CanHandle returned true for this node, so the attribute exists and parses.
            var resourceUriValue = node.Attributes[resourceUriAttributeName].Value;
            var resourceUri = ToUri(resourceUriValue);
            // The query string is stripped before taking the extension, so "css/site.css?v=3"
            // becomes "<guid>.css". A URL without an extension gets a bare GUID name.
            var fileName = $"{Guid.NewGuid()}{System.IO.Path.GetExtension(RemoveQueryString(resourceUriValue))}";
            node.Attributes[resourceUriAttributeName].Value = fileName;
            // A relative URI is resolved against the page URL; an absolute one is used as it is.
            return new ResourceReference(fileName, new Uri(pageUri, resourceUri));
        }

        private static string RemoveQueryString(string uriValue)
        {
            return uriValue.Split('?').First();
        }
    }
}
