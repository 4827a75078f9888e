/*
 * Declares building a preview URI for an item, language and version.
 */
using System;
using System.Globalization;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public interface IPreviewUrl
    {
        Uri GetForItem(Id itemId, CultureInfo language, int version);
    }
}
