/*
 * Converts a language mapping to a pair of culture-name strings and back. The constructor takes
 * the Cynevex culture first, the opposite of CultureMappingDto.
 */
using System.Globalization;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects {
    public class LanguageMappingDto {
        public string CynevexLanguage { get; set; }
        public string CmsLanguage { get; set; }

        public static LanguageMappingDto FromLanguageMapping(Connectors.Core.Project.LanguageMapping languageMapping) {
            return new LanguageMappingDto {
                CynevexLanguage = languageMapping.CynevexLanguage.Name, CmsLanguage = languageMapping.CmsLanguage.Name
            };
        }

        public Connectors.Core.Project.LanguageMapping ToLanguageMapping() {
            // A name such as "en-US" is saved as "en-US" and parsed back to the same culture; a
            // null name throws ArgumentNullException.
            return new Connectors.Core.Project.LanguageMapping(new CultureInfo(CynevexLanguage), new CultureInfo(CmsLanguage));
        }
    }
}
