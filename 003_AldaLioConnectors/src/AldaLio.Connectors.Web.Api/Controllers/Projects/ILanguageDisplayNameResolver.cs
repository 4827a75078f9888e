/*
 * Declares how a CMS language culture becomes a display name string.
 */
using System.Globalization;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public interface ILanguageDisplayNameResolver
    {
        string ResolveDisplayName(CultureInfo cmsLanguage);
    }
}
