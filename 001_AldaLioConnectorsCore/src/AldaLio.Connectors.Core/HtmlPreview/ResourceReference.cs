/*
 * Pairs the local file name written into the rewritten HTML with the absolute URL the file is
 * downloaded from.
 */
using System;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public class ResourceReference
    {
        public string FileName { get; }
        public Uri Url { get; }

        public ResourceReference(string fileName, Uri url)
        {
            FileName = fileName;
            Url = url;
        }
    }
}
