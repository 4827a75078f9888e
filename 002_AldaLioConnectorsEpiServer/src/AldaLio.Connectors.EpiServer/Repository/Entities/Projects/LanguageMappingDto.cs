/*
 * Converts a language mapping to two culture names and back, so the mapping can be stored as plain
 * text.
 */
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class LanguageMappingDto
    {
        public string CynevexLanguage { get; set; }
        public string CmsLanguage { get; set; }

        public static LanguageMappingDto FromLanguageMapping(ILanguageMapping languageMapping)
        {
            return new LanguageMappingDto
            {
                CynevexLanguage = languageMapping.CynevexLanguage.Name,
                CmsLanguage = languageMapping.CmsLanguage.Name
            };
        }

        /// <summary>
        /// CmsLanguage is passed first and CynevexLanguage second; both are strings, so the
        /// compiler would not catch a swap.
        /// </summary>
        public ILanguageMapping ToLanguageMapping()
        {
            return new LanguageMapping(CmsLanguage.ToCulture(), CynevexLanguage.ToCulture());
        }
    }
}
