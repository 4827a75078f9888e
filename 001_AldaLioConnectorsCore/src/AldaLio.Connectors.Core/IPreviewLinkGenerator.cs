/*
 * Builds the preview URL for an item in a given language.
 */
using System;
using System.Globalization;

namespace AldaLio.Connectors.Core
{
    public interface IPreviewLinkGenerator
    {
        Uri GenerateFor(Ids.Id itemId, CultureInfo language);
    }
}
