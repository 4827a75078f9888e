/*
 * Declares resolving a display-name string for a CMS language given as CultureInfo.
 */
using System.Globalization;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public interface ILanguageDisplayNameResolver
    {
        string ResolveDisplayName(CultureInfo cmsLanguage);
    }
}
