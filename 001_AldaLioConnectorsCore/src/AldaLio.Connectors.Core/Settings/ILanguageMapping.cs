/*
 * Pairs a Cynevex-side culture with the CMS culture it maps to.
 */
using System.Globalization;

namespace AldaLio.Connectors.Core.Settings
{
    public interface ILanguageMapping
    {
        CultureInfo CynevexLanguage { get; }
        CultureInfo CmsLanguage { get; }
    }
}
