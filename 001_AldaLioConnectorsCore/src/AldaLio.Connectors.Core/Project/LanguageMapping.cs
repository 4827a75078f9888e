/*
 * Pairs a CynevexLanguage with a CmsLanguage. Both are set once in the constructor, and the
 * private setters block later changes.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System.Globalization;

    public class LanguageMapping
    {
        public LanguageMapping(CultureInfo cynevexLanguage, CultureInfo cmsLanguage)
        {
            CynevexLanguage = cynevexLanguage;
            CmsLanguage = cmsLanguage;
        }

        public CultureInfo CynevexLanguage { get; private set; }

        public CultureInfo CmsLanguage { get; private set; }
    }
}
