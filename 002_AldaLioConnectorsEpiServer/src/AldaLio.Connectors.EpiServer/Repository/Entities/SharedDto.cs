/*
 * Stores a language mapping as two culture names and rebuilds the cultures through ToCulture.
 */
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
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
        /// The constructor takes the CMS culture first and the Cynevex culture second, the reverse
        /// of the property order above.
        /// </summary>
        public ILanguageMapping ToLanguageMapping() => new LanguageMapping(this.CmsLanguage.ToCulture(), this.CynevexLanguage.ToCulture());
    }
}
