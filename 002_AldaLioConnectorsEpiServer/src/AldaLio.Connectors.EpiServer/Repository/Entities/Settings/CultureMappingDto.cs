/*
 * Stores a CMS-to-Cynevex language pair as culture names, such as "en-US", and rebuilds
 * CultureInfo objects from those names. An unknown name makes new CultureInfo throw
 * CultureNotFoundException.
 */
using System.Globalization;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class CultureMappingDto
    {
        public string CmsLanguage { get; set; }
        public string CynevexLanguage { get; set; }

        public ILanguageMapping ToCultureMapping()
        {
            return new LanguageMapping(new CultureInfo(CmsLanguage), new CultureInfo(CynevexLanguage));
        }

        public static CultureMappingDto FromCultureMapping(ILanguageMapping languageMapping)
        {
            return new CultureMappingDto
            {
                CmsLanguage = languageMapping.CmsLanguage.Name,
                CynevexLanguage = languageMapping.CynevexLanguage.Name
            };
        }
    }
}
