/*
 * Declares HTML resource extractors: CanHandle is checked first, then Handle.
 */
using System;
using HtmlAgilityPack;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public interface IResourceExtractor
    {
        bool CanHandle(HtmlNode node, Uri pageUri);

        ResourceReference Handle(HtmlNode node, Uri pageUri);
    }
}
